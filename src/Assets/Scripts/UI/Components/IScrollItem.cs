using UnityEngine;

namespace Assets.Scripts.UI.Components
{
	/// <summary>
	/// An item of a scrolled list: it knows the list content it sits in, so that when a part of it
	/// opens or closes (an info panel) the content grows or shrinks with it and stays scrollable.
	/// </summary>
	public abstract class IScrollItem : MonoBehaviour
	{
		protected RectTransform parentRect;

		public void InitParentRect()
		{
			parentRect = transform.parent as RectTransform;
		}

		public void ResizeParent(float deltaHeight)
		{
			if (parentRect != null)
			{
				parentRect.sizeDelta += new Vector2(0f, deltaHeight);
			}
		}
	}
}
