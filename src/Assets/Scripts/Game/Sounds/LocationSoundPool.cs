/*
 * Turns a group of sound sources on or off depending on whether the saved location grade equals
 * this pool's grade. Start subscribes to the grade-change event and then sets the starting state.
 * Each grade change first clears sources that no longer match and then re-adds those that do.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Sounds
{
	public class LocationSoundPool : MonoBehaviour
	{
		[SerializeField]
		private int locationGrade;
		[SerializeField]
		private List<SoundSource> soundSources;

		// Use this for initialization
		void Start()
		{
			GameController.LocationController.OnGradeLocation += UpgradeLocationSounds;

			
			// Validation of sound state
			this.RegisterAll();
			// Only one of these two calls acts, because their grade checks are opposite, so
			// together they set the starting state either way.
			this.UnregistgerAll();
		}

		private void UnregistgerAll()
		{
			if (GameController.UserData.locationData.gradeLevel != this.locationGrade) {
				for (int i = 0; i < this.soundSources.Count; i++) {
					SoundsController.instance.UnregisterSource(this.soundSources[i]);
					this.soundSources[i].gameObject.SetActive(false);
				}
			}
		}

		private void RegisterAll()
		{
			if (GameController.UserData.locationData.gradeLevel == this.locationGrade) {
				for (int i = 0; i < this.soundSources.Count; i++) {
					SoundsController.instance.RegisterSource(this.soundSources[i]);
					this.soundSources[i].gameObject.SetActive(true);
				}
			}
		}

		private void UpgradeLocationSounds()
		{
			this.UnregistgerAll();
			this.RegisterAll();
		}

		void OnDestroy()
		{
			GameController.LocationController.OnGradeLocation -= UpgradeLocationSounds;
		}
	}
}
