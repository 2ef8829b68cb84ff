// Stand-in for DOTween's shortcut extensions (ShortcutExtensions and the UI module's DOTweenModuleUI), written
// for this project: the DO* calls the game makes, each a tween of one property with the component as target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		#region Transform

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration, target);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.localScale.x,
				v => target.localScale = new Vector3(v, target.localScale.y, target.localScale.z), endValue, duration, target);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.localScale.y,
				v => target.localScale = new Vector3(target.localScale.x, v, target.localScale.z), endValue, duration, target);
		}

		#endregion

		#region UI

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.anchoredPosition.x,
				v => target.anchoredPosition = new Vector2(snapping ? Mathf.Round(v) : v, target.anchoredPosition.y), endValue, duration, target);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.anchoredPosition.y,
				v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? Mathf.Round(v) : v), endValue, duration, target);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return DOTween.To(() => target.alpha, v => target.alpha = v, endValue, duration, target);
		}

		public static Tweener DOFillAmount(this Image target, float endValue, float duration)
		{
			return DOTween.To(() => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration, target);
		}

		public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => target.value, v => target.value = snapping ? Mathf.Round(v) : v, endValue, duration, target);
		}

		public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(() => new Vector2(target.preferredWidth, target.preferredHeight), v =>
			{
				target.preferredWidth = snapping ? Mathf.Round(v.x) : v.x;
				target.preferredHeight = snapping ? Mathf.Round(v.y) : v.y;
			}, endValue, duration, target);
		}

		#endregion

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}
}
