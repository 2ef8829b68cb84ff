/*
 * Destroys or deactivates StorageItem objects using the unchanged ItemDestroyer behaviour.
 */
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.StorageWindowPull
{
	public class StorageListDestroyer : ItemDestroyer<StorageItem>
	{
	}
}
