/*
 * Pools GameObject instances per prefab, keyed by the prefab's hash code. The constructor
 * registers the configured pools and becomes the static instance. The static Instantiate and
 * Destroy route through that instance, or fall back to plain Unity Instantiate and Destroy when
 * none exists. When a registered pool has no free instance, the new copy gets a PoolMarker
 * carrying the hash, so Destroy can find its pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
	internal class ObjectPool
	{
		private static ObjectPool instance;
		private Dictionary<int, PoolObject> optimizedObjects;

		public ObjectPool(ObjectPoolSettings settings)
		{
			optimizedObjects = new Dictionary<int, PoolObject>(settings.objects.Count);
			for (int i = 0; i < settings.objects.Count; i++)
			{
				settings.objects[i].Init();
				optimizedObjects.Add(settings.objects[i].GetPrefabHash(), settings.objects[i]);
			}

			instance = this;
		}

		private GameObject _Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, bool forcePoolCreate)
		{
			GameObject newInstance = null;
			// Lookup uses GetHashCode, which must equal what PoolObject.GetPrefabHash returns for
			// the same prefab for the new-pool branch below to find its entry.
			int hash = prefab.GetHashCode();
			if (optimizedObjects.ContainsKey(prefab.GetHashCode()))
			{
				newInstance = optimizedObjects[hash].GetInstance();
				if (newInstance == null)
				{
					newInstance = UnityEngine.Object.Instantiate(prefab);
					// The marker lets _Destroy find the pool even when the instance was not added
					// to it here.
					PoolMarker marker = newInstance.AddComponent<PoolMarker>();
					marker.hash = prefab.GetHashCode();
					if (forcePoolCreate)
					{
						optimizedObjects[hash].AddToPool(newInstance);
					}
						
				}
			}
			else
			{
				if (forcePoolCreate)
				{
					PoolObject newPool = new PoolObject();
					newPool.Init(prefab);
					optimizedObjects.Add(newPool.GetPrefabHash(), newPool);
					newInstance = optimizedObjects[hash].GetInstance();
					if (newInstance == null)
					{
						newInstance = UnityEngine.Object.Instantiate(prefab);
					}
				}
				else
				{
					newInstance = UnityEngine.Object.Instantiate(prefab);
				}
			}
			if (newInstance == null)
			{
				Debug.LogErrorFormat("Cannot instantiate prefab {0}", prefab.name);
				return null;
			}
			// Activation and placement apply to pooled and newly created instances alike.
			newInstance.SetActive(true);
			newInstance.transform.position = position;
			newInstance.transform.rotation = rotation;
			return newInstance;
		}

		private void _Destroy(GameObject instance)
		{
			PoolMarker marker = instance.GetComponent<PoolMarker>();
			if (marker != null)
			{
				int hash = marker.hash;
				if (optimizedObjects.ContainsKey(hash))
				{
					// TryDestroy returning false means the pool did not take the instance back, so
					// it is destroyed outright.
					if (!optimizedObjects[hash].TryDestroy(instance))
					{
						UnityEngine.Object.Destroy(instance);
					}
				}
				else
				{
					Debug.LogErrorFormat("Try delete pool-marked object {0} (hash {1}), but cannot find such pool",
						instance.name,
						hash);
					UnityEngine.Object.Destroy(instance);
				}
			}
			else
			{
				UnityEngine.Object.Destroy(instance);
			}
		}

		/// <summary>
		/// Empties every pool and the registry but leaves the static instance set, so later calls
		/// still go through this object.
		/// </summary>
		public void Destoy()
		{
			foreach (var item in this.optimizedObjects)
			{
				item.Value.DestroyAll();
			}
			this.optimizedObjects.Clear();
			
		}

		public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, bool forcePoolCreate = false)
		{
			if (instance != null)
			{
				return instance._Instantiate(prefab, position, rotation, forcePoolCreate);
			}
			return (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		}

		public static void Destroy(GameObject instance)
		{
			if (ObjectPool.instance != null)
			{
				ObjectPool.instance._Destroy(instance);
			}
			else
			{
				UnityEngine.Object.Destroy(instance);
			}
		}
	}
}
