using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool.Customization
{
	/// <summary>Makes the customize window's element items from the window's item prefab.</summary>
	public class CustomizationRendererCreator : PrefabCreator<CustomizationRenderer>
	{
		public CustomizationRendererCreator(GameObject prefab)
			: base(prefab)
		{
		}
	}
}
