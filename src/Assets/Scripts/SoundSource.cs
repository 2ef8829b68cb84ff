/*
 * Plays clips on one audio source in response to events broadcast by SoundsController. The events
 * and clips lists are parallel, so an event plays the clip at its index. Mappers may first swap
 * the event for another, and overriders set loop per event, otherwise falling back to the loop
 * value captured in Start. With fadeSoundChange set, Update fades the old clip out over fadeTime,
 * then starts the new clip and fades it in over the same time.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Sounds;
using UnityEngine;

namespace Assets.Scripts
{
	class SoundSource : MonoBehaviour
	{
		[SerializeField]
		private bool autoRegister = true;
		[SerializeField]
		private List<SoundEvent> events;
		[SerializeField]
		private List<AudioClip> clips;
		[SerializeField]
		private AudioSource source;
		[SerializeField]
		private List<SoundMapper> mappers;
		[SerializeField]
		private List<SoundParamsOverrider> overriders;

		[SerializeField]
		private bool fadeSoundChange;
		[SerializeField]
		private float fadeTime = 0.25f;

		private float fadeTimer;
		private AudioClip nextClip;

		private bool defaultLoop;

		void Start()
		{
			if (this.autoRegister) {
				SoundsController.instance.RegisterSource(this);
			}

			if (GameController.instance != null) {
				this.SetSoundStatus(GameController.UserData.soundData.SoundMute);
			}

			// Captured before any event plays, so SetDefaultParams can restore the inspector's
			// loop value.
			this.defaultLoop = this.source.loop;
		}

		void OnDestroy()
		{
			SoundsController.instance.UnregisterSource(this);
		}

		void Update()
		{
			if (this.fadeSoundChange && this.fadeTimer < this.fadeTime) {
				this.fadeTimer += Time.deltaTime;

				var factor = this.fadeTimer / this.fadeTime;

				// Volume falls while the old clip is still assigned and rises once the clip has
				// been swapped. Example: with fadeTime 0.25, volume goes from 1 to 0 over 0.25 s,
				// then the new clip plays, the timer resets, and volume climbs back to 1 over
				// another 0.25 s.
				if (this.source.clip != this.nextClip) {
					this.source.volume = 1f - factor;
				} else {
					this.source.volume = factor;
				}

				if (factor >= 1f && this.source.clip != this.nextClip) {
					this.source.clip = this.nextClip;
					this.source.Play();
					this.fadeTimer = 0f;
				}
			}
		}

		public bool PlaySound(SoundEvent soundEvent)
		{
			// Mappers are checked in order, and each one sees the event left by the previous one,
			// so mappings can chain.
			for (int i = 0; i < this.mappers.Count; i++)
			{
				if (this.mappers[i].CanMappedElement(soundEvent))
				{
					soundEvent = this.mappers[i].GetMappedEvent();
				}
			}

			var index = this.events.IndexOf(soundEvent);
			if (index >= 0) {
				// Applied before the clip starts, so the loop setting holds for this play.
				this.ApplyOverriders(soundEvent);
				if (!this.fadeSoundChange) {
					this.source.clip = this.clips[index];
					this.source.Play();
				} else {
					this.fadeTimer = 0f;
					this.nextClip = this.clips[index];
				}
				// True means this source handles the (possibly mapped) event; SoundsController
				// ignores the result.
				return true;
			}

			return false;
		}

		private void ApplyOverriders(SoundEvent soundEvent)
		{
			// The first overrider matching the event wins; if none matches, the default loop is
			// restored.
			foreach (var overrider in this.overriders) {
				if (overrider.soundEvent != soundEvent) {
					continue;
				}
				overrider.ApplyTo(this.source);
				return;
			}
			this.SetDefaultParams();
		}

		private void SetDefaultParams()
		{
			this.source.loop = this.defaultLoop;
		}

		public void StopSound(SoundEvent soundEvent)
		{
			var index = this.events.IndexOf(soundEvent);
			// Stops only when this event's clip is the one currently assigned, so a different
			// sound on the same source keeps playing.
			if (index >= 0 && this.source.clip == this.clips[index]) {
				this.source.Stop();
			}
		}

		public void SetSoundStatus(bool value)
		{
			this.source.mute = value;
		}
	}
}
