/*
 * Pool of TierProgress items; the creator, destroyer and instance limit all go to the base
 * ListPool.
 */
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.DetailCraftWindowPull
{
	public class DetailCraftPool : ListPool<TierProgress>
	{
		public DetailCraftPool(ICreation<TierProgress> creator, IDestoy<TierProgress> destroyer, int maxInstances)
			: base(creator, destroyer, maxInstances)
		{
		}
	}
}
