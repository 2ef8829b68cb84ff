/*
 * Passes a prefab to the base PrefabCreator, typed for CarCraftProgress items.
 */
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool.CarCraftWindowPull
{
	public class CarCraftPoolCreator : PrefabCreator<CarCraftProgress>
	{
		public CarCraftPoolCreator(GameObject prefab)
			: base(prefab)
		{
		}
	}
}
