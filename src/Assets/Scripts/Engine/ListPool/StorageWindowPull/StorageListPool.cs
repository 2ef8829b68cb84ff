/*
 * Pool of StorageItem components that adds nothing to ListPool except fixing the component type.
 */
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.StorageWindowPull
{
	public class StorageListPool : ListPool<StorageItem>
	{
		public StorageListPool(ICreation<StorageItem> creator, IDestoy<StorageItem> destroyer, int maxInstances)
			: base(creator, destroyer, maxInstances)
		{
		}
	}
}
