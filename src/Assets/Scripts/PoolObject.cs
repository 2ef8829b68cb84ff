/*
 * Pools inactive instances of one prefab, with a queue of indices that can be handed out.
 * GetInstance skips any queued index whose object is active and returns null once the queue is
 * empty. TryDestroy deactivates a pooled object and queues its index again. Each instance Init
 * creates carries a PoolMarker with the prefab's hash.
 */
namespace Assets.Scripts
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public class PoolObject
	{
		[SerializeField]
		private int count;
		[SerializeField]
		private GameObject prefab;
		private List<GameObject> pool;
		private Queue<int> availableObjects = new Queue<int>();

		public void Init(GameObject _prefab)
		{
			prefab = _prefab;
			// This prefab overload always builds exactly one instance.
			count = 1;
			this.Init();
		}

		public void Init()
		{
			pool = new List<GameObject>(count);
			for (int i = 0; i < count; i++)
			{
				GameObject newObject = UnityEngine.Object.Instantiate(prefab);
				PoolMarker marker = newObject.AddComponent<PoolMarker>();
				marker.hash = prefab.GetHashCode();
				newObject.SetActive(false);
				availableObjects.Enqueue(i);
				pool.Add(newObject);
			}
		}

		public GameObject GetInstance()
		{
			while (availableObjects.Count > 0)
			{
				int index = availableObjects.Dequeue();
				if (!pool[index].activeInHierarchy)
				{
					return pool[index];
				}
			}
			return null;
		}

		public int GetPrefabHash()
		{
			return prefab.GetHashCode();
		}

		public bool TryDestroy(GameObject instance)
		{
			int instanceIndex = pool.IndexOf(instance);
			if (instanceIndex >= 0)
			{
				instance.SetActive(false);
				availableObjects.Enqueue(instanceIndex);
				return true;
			}
			return false;
		}

		public void DestroyAll()
		{
			for (int i = 0; i < this.pool.Count; ++i)
			{
				if(this.pool[i] == null)
					continue;

				// Active instances stay in the scene and lose only their marker, while inactive
				// ones are destroyed.
				if (this.pool[i].activeInHierarchy)
				{
					UnityEngine.Object.Destroy(this.pool[i].GetComponent<PoolMarker>());
				}
				else
				{
					UnityEngine.Object.Destroy(this.pool[i].gameObject);
				}
			}

			this.pool.Clear();
		}

		/// <summary>
		/// An object added here gets no marker and no queued index, so GetInstance cannot return it
		/// until it has been passed to TryDestroy.
		/// </summary>
		public void AddToPool(GameObject newObject)
		{
			this.pool.Add(newObject);
		}
	}
}
