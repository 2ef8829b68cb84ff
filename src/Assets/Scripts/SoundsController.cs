/*
 * A static instance, created on first access, that sends sound events to every registered
 * SoundSource and forwards music calls to the registered SoundBehaviour. Delayed events are queued
 * with an absolute due time and fired by Update, which SoundBehaviour's Update calls each frame.
 * Destroy only drops the static reference, so the next access builds a new controller with no
 * sources and no music behaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts
{
	class SoundsController
	{
		private static SoundsController _instance;

		public static SoundsController instance
		{
			get
			{
				if (_instance == null) {
					_instance = new SoundsController();
				}
				return _instance;
			}
		}

		public void Destroy()
		{
			_instance = null;
		}

		public SoundsController()
		{

		}

		private SoundBehaviour musicBehaviour;
		List<SoundSource> sources = new List<SoundSource>();

		List<KeyValuePair<float, SoundEvent>> delayedEvents = new List<KeyValuePair<float, SoundEvent>>();

		public void RegisterSoundBehaviour(SoundBehaviour soundBehaviour)
		{
			this.musicBehaviour = soundBehaviour;
			// Applies the saved music mute as soon as the behaviour registers.
			this.musicBehaviour.SetMusicStatus(GameController.UserData.soundData.MusicMute);
		}

		public void RegisterSource(SoundSource source)
		{
			// Duplicates are not filtered. A source added twice plays twice per event and needs
			// two UnregisterSource calls to leave the list.
			this.sources.Add(source);
		}

		public void UnregisterSource(SoundSource source)
		{
			if (this.sources.Contains(source))
			{
				this.sources.Remove(source);
			}
		}

		public void PlaySound(SoundEvent soundEvent)
		{
			for (int i = 0; i < this.sources.Count; i++) {
				this.sources[i].PlaySound(soundEvent);
			}
		}

		public void PlaySound(SoundEvent soundEvent, float delay)
		{
			// Stores an absolute due time. Example: a delay of 0.5 at Time.time 10 fires on the
			// first Update where Time.time exceeds 10.5.
			var data = new KeyValuePair<float, SoundEvent>(Time.time + delay, soundEvent);
			this.delayedEvents.Add(data);
		}

		public void StopSound(SoundEvent soundEvent)
		{
			for (int i = 0; i < this.sources.Count; i++) {
				this.sources[i].StopSound(soundEvent);
			}
		}

		public void Update()
		{
			for (int i = 0; i < this.delayedEvents.Count; i++)
			{
				var currPair = this.delayedEvents[i];
				// The strict comparison means an event queued with zero delay fires on a later
				// frame, not in the same frame. After RemoveAt, i is decremented so the element
				// shifted into slot i is not skipped.
				if (currPair.Key < Time.time)
				{
					this.PlaySound(currPair.Value);
					this.delayedEvents.RemoveAt(i);
					i--;
				}
			}
		}

		public void OnStartLoadingGameScene()
		{
			// Requires RegisterSoundBehaviour to have run first; there is no null check here,
			// unlike in SetMusicStatus.
			this.musicBehaviour.OnStartLoadingGameScene();
		}

		public void OnEndLoadingScene()
		{
			this.musicBehaviour.OnEndLoadingScene();
		}

		public void SetMusicVolume(float targetMusicVolume)
		{
			this.musicBehaviour.SetMusicVolume(targetMusicVolume);
		}

		public void SetSoundStatus(bool value)
		{
			for (int i = 0; i < this.sources.Count; i++) {
				this.sources[i].SetSoundStatus(value);
			}
		}

		public void SetMusicStatus(bool value)
		{
			if (this.musicBehaviour != null) {
				this.musicBehaviour.SetMusicStatus(value);
			}
		}
	}
}
