// Stand-in for DOTween's static entry point (DOTween.To, DOTween.Kill), written for this
// project: every tween made here is handed to TweenManager and starts playing on the next frame.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		#region Tweens of a value

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Play(new TweenerCore<float>(() => getter(), v => setter(v), endValue, duration, Mathf.LerpUnclamped), null);
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Play(new TweenerCore<int>(() => getter(), v => setter(v), endValue, duration,
				(a, b, t) => (int)System.Math.Round(a + (b - a) * t)), null);
		}

		internal static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration, object target)
		{
			return Play(new TweenerCore<Vector2>(() => getter(), v => setter(v), endValue, duration,
				(a, b, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t)), target);
		}

		internal static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, object target)
		{
			return Play(new TweenerCore<Vector3>(() => getter(), v => setter(v), endValue, duration,
				(a, b, t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t)), target);
		}

		internal static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, object target)
		{
			return Play(new TweenerCore<float>(() => getter(), v => setter(v), endValue, duration, Mathf.LerpUnclamped), target);
		}

		private static Tweener Play(Tweener tween, object target)
		{
			tween.target = target;
			TweenManager.Add(tween);
			return tween;
		}

		#endregion

		// kills the tweens started on target (completing them first if asked); answers how many
		public static int Kill(object target, bool complete = false)
		{
			var killed = TweenManager.TweensOf(target);
			foreach (Tween tween in killed)
			{
				tween.DoKill(complete);
			}
			return killed.Count;
		}
	}
}
