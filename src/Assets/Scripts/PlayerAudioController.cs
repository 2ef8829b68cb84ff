/*
 * Keeps three looping idle sounds playing together and fades their shared volume toward a target.
 * The target is full on Awake and on rebuy, and zero on the zero-lives callback. Mute follows the
 * saved sound setting and is rechecked every frame, even while paused, but fading stops during
 * pause.
 */
using UnityEngine;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts
{
	class PlayerAudioController : MonoBehaviour
	{
		[SerializeField]
		AudioSource sleightIdle;
		[SerializeField]
		AudioSource bellsIdle;
		[SerializeField]
		AudioSource hoofsIdle;
		[SerializeField]
		float idleInterval = 3.0f;

		private float ambientTargetValue
		{
			get { return _ambientTargetValue; }
			// A new target resyncs currentVolume from sleightIdle's actual volume, so the fade
			// continues from what is playing.
			set
			{
				_ambientTargetValue = value;
				currentVolume = this.sleightIdle.volume;
			}
		}

		private float _ambientTargetValue;
		private float currentVolume;
		private float currentInterval;

		void Awake()
		{
			this.SetSoundStatus(GameController.UserData.soundData.SoundMute);

			this.currentInterval = this.idleInterval;

			this.sleightIdle.Play();
			this.bellsIdle.Play();
			this.hoofsIdle.Play();

			this.sleightIdle.volume = 0f;
			this.bellsIdle.volume = 0f;
			this.hoofsIdle.volume = 0f;

			// Set after the volumes are zeroed, so the fade starts at 0 and reaches 1 after about
			// one second.
			this.ambientTargetValue = 1f;
		}

		private void SetSoundStatus(bool soundMute)
		{
			this.sleightIdle.mute = soundMute;
			this.bellsIdle.mute = soundMute;
			this.hoofsIdle.mute = soundMute;
		}

		void OnZeroLivesCallback()
		{
			this.ambientTargetValue = 0f;
		}

		void OnRebuyCallback()
		{
			this.ambientTargetValue = 1f;
		}

		void Update()
		{
			if (this.sleightIdle.mute != GameController.UserData.soundData.SoundMute) {
				this.SetSoundStatus(GameController.UserData.soundData.SoundMute);
			}

			if (GameController.instance.IsPause) {
				return;
			}


			// Volume moves by deltaTime each frame, so a full 0-to-1 fade takes about one second
			// of unpaused time. Only sleightIdle is compared with the target, and all three
			// sources receive the same value.
			if (!Mathf.Approximately(this.sleightIdle.volume, this.ambientTargetValue)) {
				if (this.currentVolume < this.ambientTargetValue) {
					this.currentVolume += Time.deltaTime;
				} else {
					this.currentVolume -= Time.deltaTime;
				}
				this.sleightIdle.volume = this.currentVolume;
				this.bellsIdle.volume = this.currentVolume;
				this.hoofsIdle.volume = this.currentVolume;
			}
		}
	}
}
