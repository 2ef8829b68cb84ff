using UnityEngine;

namespace Assets.Scripts.UI.Components
{
	/// <summary>
	/// An item of a scrolled list: it knows the list content it sits in.
	/// </summary>
	public abstract class IScrollItem : MonoBehaviour
	{
		protected RectTransform parentRect;

		public void InitParentRect()
		{
			parentRect = transform.parent as RectTransform;
		}
	}
}
