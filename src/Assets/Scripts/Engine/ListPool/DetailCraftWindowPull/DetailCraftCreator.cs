using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool.DetailCraftWindowPull
{
	/// <summary>Makes the detail craft window's progress items from the window's item prefab.</summary>
	public class DetailCraftCreator : PrefabCreator<TierProgress>
	{
		public DetailCraftCreator(GameObject prefab)
			: base(prefab)
		{
		}
	}
}
