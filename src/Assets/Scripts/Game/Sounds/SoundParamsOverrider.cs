/*
 * Holds per-event playback settings that a SoundSource applies when that event plays; only the
 * loop flag is copied to the audio source.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Sounds
{
	class SoundParamsOverrider : MonoBehaviour
	{
		[SerializeField]
		public SoundEvent soundEvent;
		[SerializeField]
		public bool loop;

		public void ApplyTo(AudioSource source)
		{
			source.loop = this.loop;
		}
	}
}
