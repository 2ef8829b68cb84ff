// Stand-in for the Unity UI Extensions HorizontalScrollSnap, written for this project: a plain component
// that pages horizontally through the children of its screens container (its first child). DistributePages
// puts page i at i page-widths; CurrentPage is the page the container has been scrolled to.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : UIBehaviour
	{
		public bool _isInfinate;

		private RectTransform ScreensContainer
		{
			get { return transform.childCount > 0 ? transform.GetChild(0) as RectTransform : null; }
		}

		private float PageWidth
		{
			get
			{
				var rectTransform = transform as RectTransform;
				return rectTransform != null ? rectTransform.rect.width : 0f;
			}
		}

		public int CurrentPage
		{
			get
			{
				RectTransform container = ScreensContainer;
				float width = PageWidth;
				if (container == null || container.childCount == 0 || width <= 0f)
				{
					return 0;
				}
				int page = Mathf.RoundToInt(-container.anchoredPosition.x / width);
				if (_isInfinate)
				{
					int count = container.childCount;
					return ((page % count) + count) % count;
				}
				return Mathf.Clamp(page, 0, container.childCount - 1);
			}
		}

		public void DistributePages()
		{
			RectTransform container = ScreensContainer;
			if (container == null)
			{
				return;
			}
			float width = PageWidth;
			for (int i = 0; i < container.childCount; i++)
			{
				var page = container.GetChild(i) as RectTransform;
				if (page != null)
				{
					page.anchoredPosition = new Vector2(i * width, 0f);
				}
			}
		}
	}
}
