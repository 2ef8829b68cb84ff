/*
 * Pool of CarCraftProgress items; the creator, destroyer and instance limit all go to the base
 * ListPool.
 */
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.CarCraftWindowPull
{
	public class CarCraftListPool : ListPool<CarCraftProgress>
	{
		public CarCraftListPool(ICreation<CarCraftProgress> creator, IDestoy<CarCraftProgress> destroyer, int maxInstances)
			: base(creator, destroyer, maxInstances)
		{
		}
	}
}
