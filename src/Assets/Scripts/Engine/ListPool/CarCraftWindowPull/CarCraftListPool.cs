using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.CarCraftWindowPull
{
	/// <summary>Pool of the car craft window's slot items.</summary>
	public class CarCraftListPool : ListPool<CarCraftProgress>
	{
		public CarCraftListPool(ICreation<CarCraftProgress> creator, IDestoy<CarCraftProgress> destroyer, int maxInstances)
			: base(creator, destroyer, maxInstances)
		{
		}
	}
}
