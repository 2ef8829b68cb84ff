/*
 * Both paths first call Deinit on the UnitPreviewPanel, then either destroy its GameObject or only
 * deactivate it for reuse.
 */
using Assets.Scripts.UI.Windows;

namespace Assets.Scripts.Engine.ListPool.UnitWindowPool
{
	internal class UnitStoreDestroyer : IDestoy<UnitPreviewPanel>
	{
		public void Destroy(UnitPreviewPanel item)
		{
			item.Deinit();
			UnityEngine.Object.Destroy(item.gameObject);
		}

		public void Release(UnitPreviewPanel item)
		{
			item.Deinit();
			item.gameObject.SetActive(false);
		}
	}
}
