using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.CarCraftWindowPull
{
	/// <summary>Hides released car craft window's slot items, or destroys them when the pool is full.</summary>
	public class CarCraftPoolDestroyer : ItemDestroyer<CarCraftProgress>
	{
	}
}
