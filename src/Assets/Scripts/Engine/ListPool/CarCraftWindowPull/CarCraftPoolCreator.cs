using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool.CarCraftWindowPull
{
	/// <summary>Makes the car craft window's slot items from the window's item prefab.</summary>
	public class CarCraftPoolCreator : PrefabCreator<CarCraftProgress>
	{
		public CarCraftPoolCreator(GameObject prefab)
			: base(prefab)
		{
		}
	}
}
