/*
 * Passes a prefab to the base PrefabCreator, typed for CustomizationRenderer items.
 */
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool.Customization
{
	public class CustomizationRendererCreator : PrefabCreator<CustomizationRenderer>
	{
		public CustomizationRendererCreator(GameObject prefab)
			: base(prefab)
		{
		}
	}
}
