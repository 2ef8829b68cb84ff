/*
 * Component added to each pooled instance, holding its source prefab's hash code.
 */
using UnityEngine;

namespace Assets.Scripts
{
	internal class PoolMarker : MonoBehaviour
	{
		public int hash;
	}
}
