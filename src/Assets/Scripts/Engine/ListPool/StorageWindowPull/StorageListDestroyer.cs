using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.StorageWindowPull
{
	/// <summary>Hides released storage window's detail items, or destroys them when the pool is full.</summary>
	public class StorageListDestroyer : ItemDestroyer<StorageItem>
	{
	}
}
