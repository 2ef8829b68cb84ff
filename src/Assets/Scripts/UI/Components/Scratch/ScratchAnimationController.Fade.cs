/*
 * Fades an image's alpha from its current value to zero over a given time, then deactivates the
 * image and invokes the callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Scratch
{
	public partial class ScratchAnimationController
	{
		#region Fade

		private void FadeImage(Image image, float time, Action onComplete)
		{
			StartCoroutine(Fade(image, time, onComplete));
		}

		private IEnumerator Fade(Image image, float time, Action onComplete)
		{
			Color color = image.color;
			float startAlpha = color.a;
			float passed = 0f;

			while (passed < time)
			{
				passed += Time.deltaTime;
				color.a = Mathf.Lerp(startAlpha, 0f, time > 0f ? passed / time : 1f);
				image.color = color;
				yield return null;
			}

			// If time is zero or less, the loop never runs, and this line is what clears the
			// alpha.
			color.a = 0f;
			image.color = color;
			image.gameObject.SetActive(false);
			onComplete.SafeInvoke();
		}

		#endregion
	}
}
