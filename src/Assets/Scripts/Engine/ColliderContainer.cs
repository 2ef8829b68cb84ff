using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Engine
{
	/// <summary>On a unit or manager model: the colliders a tap on the model hits (set in the prefab, else the model's own).</summary>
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
