/*
 * Returns this object's collider list and rebuilds it from the object and its children whenever
 * the list is null or empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Engine
{
	public class ColliderContainer : MonoBehaviour
	{
		[SerializeField]
		private List<Collider> colliders;

		public List<Collider> Colliders
		{
			get
			{
				if (colliders == null || colliders.Count == 0)
				{
					colliders = new List<Collider>(GetComponentsInChildren<Collider>());
				}
				return colliders;
			}
		}
	}
}
