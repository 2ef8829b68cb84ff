using System;
using UnityEngine;

namespace Assets.Scripts.UI.BubbleManager
{
	/// <summary>One entry of BubbleStorage's inspector list: a bubble kind and its prefab.</summary>
	[Serializable]
	public class StorageItem
	{
		public BubbleId bubbleId;
		public GameObject bubble;
	}
}
