/*
 * Instantiates the panel prefab, hides the copy straight away and returns its UnitPreviewPanel,
 * adding that component if the prefab lacks one. These are the same steps PrefabCreator takes,
 * written for this one type.
 */
using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool.UnitWindowPool
{
	internal class UnitStoreCreator : ICreation<UnitPreviewPanel>
	{
		private readonly GameObject prefab;

		public UnitStoreCreator(GameObject prefab)
		{
			this.prefab = prefab;
		}

		public UnitPreviewPanel Create()
		{
			GameObject panel = UnityEngine.Object.Instantiate(prefab);
			panel.SetActive(false);
			UnitPreviewPanel component = panel.GetComponent<UnitPreviewPanel>();
			if (component == null)
			{
				component = panel.AddComponent<UnitPreviewPanel>();
			}
			return component;
		}
	}
}
