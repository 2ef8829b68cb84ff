// Stand-in for DOTween's Tween and Tweener, written for this project. A tween really moves its value over the
// frames: it starts up (reads its start value) when it first plays, eases from start to end, calls
// OnComplete/OnRewind as DOTween does, and by default is killed on completion.
// Tweens are driven by TweenManager from the hidden "[DOTween]" object (DOTweenComponent.cs).
using System;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		#region Callbacks

		public TweenCallback onComplete;
		internal TweenCallback onRewind;

		#endregion

		#region State

		internal object target;
		internal float duration;
		internal Ease ease = Ease.OutQuad;
		internal bool autoKill = true;
		internal bool active = true;
		internal bool isPlaying = true;
		internal bool isBackwards;
		internal bool startupDone;
		internal bool playedOnce;
		internal float fullPosition;

		#endregion

		internal float FullDuration
		{
			get { return duration; }
		}

		internal bool IsComplete
		{
			get { return fullPosition >= FullDuration; }
		}

		// reads the start values; called once, when the tween first plays
		protected abstract void Startup();

		// applies the tween at a position (0..duration), going forward or not
		protected abstract void ApplyAt(float loopPosition);

		internal bool TargetDestroyed()
		{
			var unityTarget = target as UnityEngine.Object;
			return (object)unityTarget != null && unityTarget == null;
		}

		internal void Tick(float deltaTime)
		{
			if (!active || !isPlaying)
			{
				return;
			}
			if (playedOnce && (isBackwards ? fullPosition <= 0f : IsComplete))
			{
				// already at the end it plays towards
				isPlaying = false;
				return;
			}
			Goto(fullPosition + (isBackwards ? -deltaTime : deltaTime), true);
		}

		// moves the tween to a position, firing the callbacks that this crosses
		internal void Goto(float newFullPosition, bool fromUpdate)
		{
			if (!active)
			{
				return;
			}
			if (TargetDestroyed())
			{
				// DOTween's safe mode: a tween whose target was destroyed is killed silently
				TweenManager.Despawn(this);
				return;
			}
			if (!startupDone)
			{
				startupDone = true;
				Startup();
			}
			if (fromUpdate && !playedOnce)
			{
				playedOnce = true;
			}

			float previous = fullPosition;
			float full = FullDuration;
			fullPosition = Math.Max(0f, Math.Min(full, newFullPosition));

			float loopPosition;
			if (duration <= 0f)
			{
				loopPosition = fullPosition >= full ? duration : 0f;
			}
			else if (fullPosition >= full)
			{
				loopPosition = duration;
			}
			else
			{
				loopPosition = fullPosition % duration;
			}
			ApplyAt(loopPosition);
			if (!active)
			{
				return;
			}

			bool reachedEnd = fullPosition >= full && (previous < full || full <= 0f && fromUpdate && !isBackwards);
			if (reachedEnd)
			{
				isPlaying = false;
				Invoke(onComplete);
				if (autoKill)
				{
					DoKill(false);
				}
			}
			else if (isBackwards && fullPosition <= 0f && previous > 0f)
			{
				isPlaying = false;
				Invoke(onRewind);
			}
		}

		internal void Rewind()
		{
			bool moved = fullPosition > 0f || !startupDone;
			isPlaying = false;
			if (!moved)
			{
				return;
			}
			if (!startupDone)
			{
				startupDone = true;
				Startup();
			}
			fullPosition = 0f;
			ApplyAt(0f);
			Invoke(onRewind);
		}

		internal void DoKill(bool complete)
		{
			if (!active)
			{
				return;
			}
			if (complete && !IsComplete)
			{
				// DOTween's Kill(true): complete first (calling OnComplete), then kill
				Goto(FullDuration, false);
			}
			active = false;
			isPlaying = false;
			TweenManager.Remove(this);
		}

		internal static void Invoke(TweenCallback callback)
		{
			if (callback == null)
			{
				return;
			}
			try
			{
				callback();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("DOTween callback error: " + e);
			}
		}
	}

	public abstract class Tweener : Tween
	{
	}

	// a Tweener of one value of type T, read and written through a getter and a setter
	internal sealed class TweenerCore<T> : Tweener
	{
		private readonly Func<T> getter;
		private readonly Action<T> setter;
		private readonly T endValue;
		private readonly Func<T, T, float, T> lerp;
		private T startValue;

		internal TweenerCore(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
		}

		protected override void Startup()
		{
			startValue = getter();
		}

		protected override void ApplyAt(float loopPosition)
		{
			float t = duration > 0f ? loopPosition / duration : 1f;
			setter(lerp(startValue, endValue, EaseManager.Evaluate(ease, t)));
		}
	}
}
