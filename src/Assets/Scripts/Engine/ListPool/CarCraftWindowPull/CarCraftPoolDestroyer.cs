/*
 * Binds the generic ItemDestroyer to CarCraftProgress and adds no behavior.
 */
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.CarCraftWindowPull
{
	public class CarCraftPoolDestroyer : ItemDestroyer<CarCraftProgress>
	{
	}
}
