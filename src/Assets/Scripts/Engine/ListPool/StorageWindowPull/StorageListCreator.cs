using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool.StorageWindowPull
{
	/// <summary>Makes the storage window's detail items from the window's item prefab.</summary>
	public class StorageListCreator : PrefabCreator<StorageItem>
	{
		public StorageListCreator(GameObject prefab)
			: base(prefab)
		{
		}
	}
}
