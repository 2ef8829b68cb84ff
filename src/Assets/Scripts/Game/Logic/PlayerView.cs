/*
 * Holds the colliders that count as taps on the player and the animator that Player drives; a
 * BoxCollider is required on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
	[RequireComponent(typeof(BoxCollider))]
	public class PlayerView : MonoBehaviour
	{
		[SerializeField]
		private List<Collider> touchColliders;

		[SerializeField]
		private Animator _animator;

		public List<Collider> TouchColliders
		{
			get
			{
				return touchColliders;
			}
		}

		/// <summary>
		/// Adds a collider only once, creating the list first when the serialized field is null.
		/// </summary>
		public void SetFields(Collider collider)
		{
			if (touchColliders == null)
			{
				touchColliders = new List<Collider>();
				touchColliders.Add(collider);
				return;
			}
			if (!touchColliders.Contains(collider))
			{
				touchColliders.Add(collider);
			}
		}

		public Animator Animator
		{
			get
			{
				return _animator;
			}
		}
	}
}
