using UnityEngine;

namespace Assets.Scripts.Engine.ListPool
{
	/// <summary>
	/// Hides a released list item, or destroys it when the pool is full.
	/// </summary>
	public class ItemDestroyer<T> : IDestoy<T> where T : Component
	{
		public void Destroy(T item)
		{
			Object.Destroy(item.gameObject);
		}

		public void Release(T item)
		{
			item.gameObject.SetActive(false);
		}
	}
}
