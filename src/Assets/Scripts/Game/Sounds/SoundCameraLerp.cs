/*
 * Fades an audio source's volume toward a level chosen by the current camera view path. The path
 * and volume lists are parallel: the volume at a path's index is that path's target, and an
 * unlisted path fades to zero. Each transition start restarts the fade from the current volume
 * over the transition's duration, and Update advances it frame by frame.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Sounds
{
	class SoundCameraLerp : MonoBehaviour
	{
		[SerializeField]
		private AudioSource source;
		[SerializeField]
		private List<ViewPathType> path;
		[SerializeField]
		private List<float> volume;

		private float lerpTime;
		private float currentTime;
		private float startValue;
		private float targetValue;

		void Start()
		{
			GameController.ViewPathController.OnCustomTransitionStart += OnTransitionStart;
			// On start, fades to the current path's level over a fixed half second.
			this.SetLerpParams(GameController.ViewPathController.GetCurrentViewPathType(), 0.5f);
		}

		void OnDestroy()
		{
			GameController.ViewPathController.OnCustomTransitionStart -= OnTransitionStart;
		}

		void OnTransitionStart(ViewPathType fromPath, ViewPathType targetPath)
		{
			var time = GameController.ViewPathController.GetCurrentTransitionTime();
			this.SetLerpParams(targetPath, time);
		}

		void SetLerpParams(ViewPathType targetPath, float time)
		{
			this.lerpTime = time;
			this.currentTime = 0.0f;
			this.startValue = this.source.volume;

			var targetIndex = this.path.IndexOf(targetPath);
			if (targetIndex >= 0) {
				this.targetValue = this.volume[targetIndex];
			} else {
				this.targetValue = 0.0f;
			}
		}

		void Update()
		{
			// The fade runs until elapsed time passes lerpTime, and Mathf.Lerp clamps any factor
			// above 1 to the target. Example: lerpTime 0.5 with 0.2 s frames gives factors 0.4,
			// 0.8, then 1.2, which lands on the target, and the next frame stops.
			if (this.lerpTime >= this.currentTime) {
				this.currentTime += Time.deltaTime;

				var factor = this.currentTime / this.lerpTime;

				this.source.volume = Mathf.Lerp(this.startValue, this.targetValue, factor);
			}
		}
	}
}
