// Stand-in for DOTween's Tween, Tweener and Sequence, written for this project. A tween really moves its value
// over the frames: it starts up (reads its start value) after its delay, eases each loop from start to end,
// calls OnStart/OnUpdate/OnComplete/OnRewind/OnKill as DOTween does, and by default is killed on completion.
// Tweens are driven by TweenManager from the hidden "[DOTween]" object (DOTweenComponent.cs).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		#region Callbacks

		public TweenCallback onComplete;
		internal TweenCallback onStart;
		internal TweenCallback onUpdate;
		internal TweenCallback onKill;
		internal TweenCallback onRewind;

		#endregion

		#region State

		internal object target;
		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal Ease ease = Ease.OutQuad;
		internal bool autoKill = true;
		internal bool active = true;
		internal bool isPlaying = true;
		internal bool isBackwards;
		internal bool isSequenced;
		internal bool startupDone;
		internal bool playedOnce;
		internal float elapsedDelay;
		internal float fullPosition;

		#endregion

		internal float FullDuration
		{
			get
			{
				if (loops < 0 && !isSequenced)
				{
					return float.PositiveInfinity;
				}
				return duration * Math.Max(1, loops);
			}
		}

		internal bool IsComplete
		{
			get { return fullPosition >= FullDuration; }
		}

		// reads the start values; called once, when the tween first plays after its delay
		protected abstract void Startup();

		// applies the tween at a position inside one loop (0..duration), going forward or not
		protected abstract void ApplyAt(float loopPosition, float previousFullPosition);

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
			if (!isBackwards && elapsedDelay < delay)
			{
				elapsedDelay += deltaTime;
				if (elapsedDelay < delay)
				{
					return;
				}
				deltaTime = elapsedDelay - delay;
				elapsedDelay = delay;
			}
			Goto(fullPosition + (isBackwards ? -deltaTime : deltaTime), true);
		}

		// moves the tween to a position over all its loops, firing the callbacks that this crosses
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
				Invoke(onStart);
				if (!active)
				{
					return;
				}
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
			ApplyAt(loopPosition, previous);
			if (!active)
			{
				return;
			}
			if (previous != fullPosition || fromUpdate)
			{
				Invoke(onUpdate);
			}

			bool reachedEnd = fullPosition >= full && (previous < full || full <= 0f && fromUpdate && !isBackwards);
			if (reachedEnd)
			{
				isPlaying = false;
				Invoke(onComplete);
				if (autoKill && !isSequenced)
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
			elapsedDelay = 0f;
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
			ApplyAt(0f, 0f);
			Invoke(onRewind);
		}

		internal void DoKill(bool complete)
		{
			if (!active)
			{
				return;
			}
			if (complete && !IsComplete && FullDuration < float.PositiveInfinity)
			{
				// DOTween's Kill(true): complete first (calling OnComplete), then kill
				bool wasSequenced = isSequenced;
				isSequenced = true;
				Goto(FullDuration, false);
				isSequenced = wasSequenced;
			}
			active = false;
			isPlaying = false;
			TweenManager.Remove(this);
			Invoke(onKill);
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

		protected override void ApplyAt(float loopPosition, float previousFullPosition)
		{
			float t = duration > 0f ? loopPosition / duration : 1f;
			setter(lerp(startValue, endValue, EaseManager.Evaluate(ease, t)));
		}
	}

	public sealed class Sequence : Tween
	{
		private sealed class Item
		{
			internal float at;
			internal Tween tween;
		}

		private readonly List<Item> items = new List<Item>();
		internal float lastInsertTime;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		internal void Add(float at, Tween tween)
		{
			TweenManager.Remove(tween);
			tween.isSequenced = true;
			tween.isPlaying = false;
			items.Add(new Item { at = at, tween = tween });
			duration = Math.Max(duration, at + tween.delay + tween.FullDuration);
		}

		protected override void Startup()
		{
		}

		// a sequence runs linearly: each nested tween is moved to the sequence time minus its insert time
		protected override void ApplyAt(float loopPosition, float previousFullPosition)
		{
			float previous = previousFullPosition >= FullDuration || duration <= 0f ? duration : previousFullPosition % duration;
			bool forward = loopPosition >= previous;
			foreach (Item item in items.ToArray())
			{
				if (!active)
				{
					return;
				}
				Tween tween = item.tween;
				float local = loopPosition - item.at - tween.delay;
				if (local < 0f && !tween.startupDone)
				{
					continue;
				}
				tween.isBackwards = !forward;
				tween.Goto(Math.Max(0f, Math.Min(tween.FullDuration, local)), forward && !tween.playedOnce);
			}
		}
	}
}
