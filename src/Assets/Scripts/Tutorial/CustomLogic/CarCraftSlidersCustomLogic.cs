/*
 * Completes a tutorial step once the player has switched the car selected in the craft window
 * enough times and enough seconds have passed, or unconditionally after a force timeout. The timer
 * starts at the first check and grows in Update, and switches are counted by comparing the
 * window's current car with the last one seen.
 */
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial.CustomLogic
{
	class CarCraftSlidersCustomLogic : BaseTutorialCustomLogic
	{
		[SerializeField] private CraftParamsWindow window;

		OneCar car;
		private bool isActive;
		private float timer;
		private int carSwitches;

		void OnEnable()
		{
			if (Logic.GameController.TutorialController != null && Logic.GameController.TutorialController.isTutorStarted) {
				this.car = window.GetCarForCraft();
			}
			this.isActive = false;
		}

		public override bool CheckCustomLogic(System.Collections.Generic.List<int> parameters)
		{
			// The timer counts from the first check after enabling, because OnEnable clears
			// isActive.
			if (!this.isActive) {
				this.timer = 0f;
				this.isActive = true;
			}

			var switchesTrigger = parameters[1]; // require some switches
			var timerTrigger = parameters[2]; // Wait some time after last switch or zero
			var forceTimer = parameters[3]; // timer for force complete

			// Checked before the switch count, so with parameters[3] at 10 the step completes
			// after 10 seconds even with no switches.
			if (this.timer >= forceTimer) {
				// Force complete tutorial, the player is stuck
				return true;
			}

			var currSelectedCar = window.GetCarForCraft();
			if (this.car != currSelectedCar) {
				this.car = currSelectedCar;
				this.carSwitches++;
			}

			if (this.carSwitches >= switchesTrigger && this.timer >= timerTrigger) {
				return true;
			}
			return false;
		}

		void Update()
		{
			if (this.isActive) {
				this.timer += Time.deltaTime;
			}
		}
	}
}
