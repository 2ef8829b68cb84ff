/*
 * Serializable pair of a BubbleId and a GameObject, so Unity can store it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.BubbleManager
{
	[Serializable]
	public class StorageItem
	{
		public BubbleId bubbleId;
		public GameObject bubble;
	}
}
