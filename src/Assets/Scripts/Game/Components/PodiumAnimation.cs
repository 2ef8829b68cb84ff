/*
 * Moves the object along local Y between a shown height and a hidden height with DOTween tweens
 * shaped by curves, and plays a sound when each move starts. ShowPodium and HidePodium first kill
 * both tweens, so only one move runs at a time. A hide that starts partway through a show is
 * shortened in proportion to how far the show got. OnHidePlatform fires only when a hide tween
 * completes.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Assets.Scripts.Game.Components
{
    public class PodiumAnimation : MonoBehaviour
    {
        [SerializeField,Range(0f,2f)]
        private float showTime;

        [Range(0f,2f),SerializeField]
        private float hideTime;

        [SerializeField] // анимация показа
        private AnimationCurve showCurve;

        [SerializeField]
        private AnimationCurve hideCurve;

        [SerializeField]
        private float showPosition;

        [SerializeField]
        private float hidePosition;

        /// <summary>
        /// Elapsed seconds of the current show tween. It equals showTime when the podium is fully
        /// shown, and HidePodium reads it to scale its own duration.
        /// </summary>
        private float currentShowTime;

        private Tweener show;

        private Tweener hide;

        public event Action OnHidePlatform;

		private void Awake()
		{
			// Starts fully shown, and setting currentShowTime to showTime makes the first hide run
			// its full length.
			Vector3 position = transform.localPosition;
			position.y = showPosition;
			transform.localPosition = position;

			currentShowTime = showTime;
		}

		public void ShowPodium()
		{
            SoundsController.instance.PlaySound(SoundEvent.platformShow);
			Vector3 curPosition = transform.localPosition;
			float currentPosition = curPosition.y;
			if (show != null)
			{
				// Kill(false) stops the tween without completing it, so an interrupted hide never
				// snaps to hidePosition and never raises OnHidePlatform.
				show.Kill(false);
			}
			if (hide != null)
			{
				hide.Kill(false);
			}
			show = DOTween.To(() => 0f, time =>
			{
				currentShowTime = time;
				float progress = time / showTime;
				float timeResult = showCurve.Evaluate(progress);
				Vector3 position = transform.localPosition;
				// Offsets the starting height by the full hide-to-show distance scaled by the
				// curve. OnComplete then snaps the height exactly to showPosition.
				position.y = currentPosition - (hidePosition - showPosition) * timeResult;
				transform.localPosition = position;
			}, showTime, showTime).OnComplete(() =>
			{
				currentShowTime = showTime;
				Vector3 endPosition = transform.localPosition;
				endPosition.y = showPosition;
				transform.localPosition = endPosition;

			});
		}

		public void HidePodium()
		{
            SoundsController.instance.PlaySound(SoundEvent.platformHide);
			if (show != null)
			{
				show.Kill(false);
			}
			if (hide != null)
			{
				hide.Kill(false);
			}

			Vector3 curPosition = transform.localPosition;
			float currentPosition = curPosition.y;
			// Example: with showTime 1 and hideTime 1, a show stopped halfway (currentShowTime
			// 0.5) gives a 0.5 s tween from time 0.5 to 1, so only the second half of hideCurve is
			// used.
			float timeOfPhase = (float)currentShowTime / showTime;

			float currentHideTime = hideTime * timeOfPhase;
			hide = DOTween.To(() => hideTime - currentHideTime, time =>
			  {
				  float progress = time / hideTime;
				  float timeResult = hideCurve.Evaluate(progress);
				  Vector3 position = transform.localPosition;
				  // The clamp keeps y between the two heights, which requires hidePosition to be
				  // below showPosition.
				  position.y = Mathf.Clamp(currentPosition + (hidePosition - showPosition) * timeResult, hidePosition, showPosition);
				  transform.localPosition = position;
			  }, hideTime, currentHideTime).OnComplete(() =>
			  {
				  Vector3 endPosition = transform.localPosition;
				  endPosition.y = hidePosition;
				  transform.localPosition = endPosition;
				  OnHidePlatform.SafeInvoke();
			  });
		}
    }
}
