/*
 * Plays a window's show and hide sound events, immediately when the delay is negative (the
 * default) and otherwise queued through SoundsController. A non-negative targetMusicVolume sets
 * the music level on show and restores it to full on hide. The default of -1 leaves the music
 * alone.
 */
using UnityEngine;

namespace Assets.Scripts
{
	class WindowSoundController : MonoBehaviour
	{
		[SerializeField]
		private SoundEvent onShowEvent;
		[SerializeField]
		private SoundEvent onHideEvent;
		[SerializeField]
		private float targetMusicVolume = -1f;

		public void OnShow(float delay = -1)
		{
			// A delay of 0 still goes through the queue, so the sound fires on a later frame.
			if (delay < 0f) {
				SoundsController.instance.PlaySound(this.onShowEvent);
			} else {
				SoundsController.instance.PlaySound(this.onShowEvent, delay);
			}

			if (this.targetMusicVolume >= 0f) {
				SoundsController.instance.SetMusicVolume(this.targetMusicVolume);
			}
		}

		public void OnHide(float delay = -1)
		{
			if (delay < 0f) {
				SoundsController.instance.PlaySound(this.onHideEvent);
			} else {
				SoundsController.instance.PlaySound(this.onHideEvent, delay);
			}

			if (this.targetMusicVolume >= 0f) {
				SoundsController.instance.SetMusicVolume(1f);
			}
		}
	}
}
