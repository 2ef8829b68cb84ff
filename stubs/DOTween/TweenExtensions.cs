// Stand-in for DOTween's settings and control extensions (TweenSettingsExtensions, TweenExtensions), written
// for this project: callbacks, ease and Kill, chained as in DOTween.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		#region Callbacks

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onRewind = action;
			return t;
		}

		#endregion

		#region Settings

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		#endregion
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null)
			{
				t.DoKill(complete);
			}
		}
	}
}
