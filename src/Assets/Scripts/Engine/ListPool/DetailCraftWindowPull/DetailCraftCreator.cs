/*
 * Passes a prefab to the base PrefabCreator, typed for TierProgress items.
 */
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool.DetailCraftWindowPull
{
	public class DetailCraftCreator : PrefabCreator<TierProgress>
	{
		public DetailCraftCreator(GameObject prefab)
			: base(prefab)
		{
		}
	}
}
