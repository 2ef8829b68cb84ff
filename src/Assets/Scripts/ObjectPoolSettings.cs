/*
 * Builds an ObjectPool from this component's inspector-set entries on Awake and tears that pool
 * down when the component is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
	internal class ObjectPoolSettings : MonoBehaviour
	{
		public List<PoolObject> objects;

		private ObjectPool pool;

		private void Awake()
		{
			pool = new ObjectPool(this);
		}

		private void OnDestroy()
		{
			pool.Destoy();
		}
	}
}
