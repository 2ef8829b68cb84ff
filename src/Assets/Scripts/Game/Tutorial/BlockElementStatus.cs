/*
 * Blocks a set of UI components while the tutorial runs. Toggles are made non-interactive, and
 * every other component has its enabled flag cleared. The components are released when a tutorial
 * step arrives as null.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.Tutorial
{
	class TutorBlockElement : MonoBehaviour
	{
		[SerializeField]
		List<MonoBehaviour> blockedObjects;

		void Start()
		{
			if (GameController.TutorialController.isTutorStarted) {
				this.SetState(false);
			}
			GameController.TutorialController.OnNewStep += OnNewStepCallback;
		}

		void OnDestroy()
		{
			GameController.TutorialController.OnNewStep -= OnNewStepCallback;
		}

		void OnNewStepCallback(OneTutorialStep obj, int sequenceID)
		{
			// Every non-null step blocks again, so the elements stay blocked across the whole
			// sequence until a null step arrives.
			if (obj == null) {
				this.SetState(true);
			} else {
				this.SetState(false);
			}
		}

		private void SetState(bool state)
		{
			foreach (var blocked in blockedObjects) {
				if (blocked is Toggle) {
					(blocked as Toggle).interactable = state;
				} else {
					blocked.enabled = state;
				}
			}
		}
	}
}
