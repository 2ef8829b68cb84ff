/*
 * Creates inactive StorageItem instances from a prefab through the inherited PrefabCreator steps.
 */
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool.StorageWindowPull
{
	public class StorageListCreator : PrefabCreator<StorageItem>
	{
		public StorageListCreator(GameObject prefab)
			: base(prefab)
		{
		}
	}
}
