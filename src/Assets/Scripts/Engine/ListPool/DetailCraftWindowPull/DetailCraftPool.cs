using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.DetailCraftWindowPull
{
	/// <summary>Pool of the detail craft window's progress items.</summary>
	public class DetailCraftPool : ListPool<TierProgress>
	{
		public DetailCraftPool(ICreation<TierProgress> creator, IDestoy<TierProgress> destroyer, int maxInstances)
			: base(creator, destroyer, maxInstances)
		{
		}
	}
}
