// Stand-in for DOTween Pro's DOTweenPath component, written for this project: a path tween that moves this
// object's transform through the waypoints set on it (wps, in world space, starting from where the object
// stands when the tween first plays) in `duration` seconds. The tween is made on Awake, paused at the start
// and never auto-killed; DOPlayForward/DOPlayBackwards play it either way (OnComplete at the end, OnRewind
// back at the start), DORewind puts it back at the start.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public class DOTweenPath : MonoBehaviour
	{
		public float duration = 1f;

		public List<Vector3> wps = new List<Vector3>();

		public Tween tween;

		private void Awake()
		{
			tween = new PathTween(this);
			TweenManager.Add(tween);
		}

		private void OnDestroy()
		{
			if (tween != null)
			{
				tween.DoKill(false);
			}
		}

		public void DOPlayForward()
		{
			tween.isBackwards = false;
			tween.isPlaying = true;
		}

		public void DOPlayBackwards()
		{
			tween.isBackwards = true;
			tween.isPlaying = true;
		}

		public void DORewind()
		{
			tween.Rewind();
		}

		#region Path

		// the path is read when the tween starts up: from where the object stands through the waypoints
		private sealed class PathTween : Tweener
		{
			private readonly DOTweenPath owner;
			private readonly List<Vector3> points = new List<Vector3>();
			private float length;

			internal PathTween(DOTweenPath owner)
			{
				this.owner = owner;
				target = owner;
				duration = owner.duration;
				autoKill = false;
				isPlaying = false;
				ease = Ease.Linear;
			}

			protected override void Startup()
			{
				duration = owner.duration;
				points.Clear();
				points.Add(owner.transform.position);
				points.AddRange(owner.wps);
				length = 0f;
				for (int i = 1; i < points.Count; i++)
				{
					length += Vector3.Distance(points[i - 1], points[i]);
				}
			}

			protected override void ApplyAt(float loopPosition)
			{
				float t = duration > 0f ? loopPosition / duration : 1f;
				owner.transform.position = PointAt(EaseManager.Evaluate(ease, t) * length);
			}

			private Vector3 PointAt(float distance)
			{
				for (int i = 1; i < points.Count; i++)
				{
					float segment = Vector3.Distance(points[i - 1], points[i]);
					if (distance <= segment && segment > 0f)
					{
						return Vector3.Lerp(points[i - 1], points[i], distance / segment);
					}
					distance -= segment;
				}
				return points[points.Count - 1];
			}
		}

		#endregion
	}
}
