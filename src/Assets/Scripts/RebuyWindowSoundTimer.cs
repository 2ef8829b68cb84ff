/*
 * Fades a timer sound in while this component is enabled. OnEnable restarts the sound from silence
 * with the saved mute setting and targets full volume. Update then moves the volume toward the
 * target at one unit per second.
 */
using UnityEngine;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts
{
	class RebuyWindowSoundTimer : MonoBehaviour
	{
		[SerializeField] 
		AudioSource timerSource;

		private float timerVolumeValue
		{
			get { return _timerVolumeValue; }
			set
			{
				_timerVolumeValue = value;
				// Resyncs the fade's starting point from the source's actual volume.
				currentVolume = this.timerSource.volume;
			}
		}

		private float _timerVolumeValue;
		private float currentVolume;

		void OnEnable()
		{
			this.timerSource.mute = GameController.UserData.soundData.SoundMute;
			this.timerSource.volume = 0f;
			this.timerSource.Play();
			this.timerVolumeValue = 1f;
		}

		void OnDisable()
		{
			this.timerVolumeValue = 0f;
		}

		void Update()
		{
			if (!Mathf.Approximately(this.timerSource.volume, this.timerVolumeValue)) {
				if (this.currentVolume < this.timerVolumeValue) {
					this.currentVolume += Time.deltaTime;
				} else {
					this.currentVolume -= Time.deltaTime;
				}
				this.timerSource.volume = this.currentVolume;
			}
		}
	}
}
