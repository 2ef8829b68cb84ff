/*
 * Checks whether one craft slider is set to the target car's value for the tutorial quest.
 * OnSliderUp recomputes a stored flag only while the tutorial is running, and the check just
 * returns that flag. The target car is looked up once from the tutorial quest's race template and
 * then cached.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Tutorial.CustomLogic
{
	class OneSliderTutorialCustomLogic : BaseTutorialCustomLogic
	{
		[SerializeField]
		private Slider slider;
		[SerializeField]
		private int paramNum;

		OneCar targetCar;
		bool value;

		public override bool CheckCustomLogic(List<int> parameters)
		{
			return this.value;
		}

		public void OnSliderUp()
		{
			if (!GameController.TutorialController.isTutorStarted) {
				return;
			}

			if (targetCar == null) {
				var questId = GameController.ConfigManager.TutorialConfig.questForTutorial.ID;
				var quest = (SimpleRaceQuest) GameController.QuestController.GetQuestByID(questId);

				var targetCarId = quest.raceTemplate.targetCarID;
				targetCar = GameController.ConfigManager.CarCraftConfig.GetCarByID(targetCarId);
			}

			// Stays -1 for a paramNum other than 0, 1 or 2, so the flag then becomes false.
			var targetValue = -1;

			if (this.paramNum == 0) {
				targetValue = targetCar.craftParams[0].value1;
			}

			if (this.paramNum == 1) {
				targetValue = targetCar.craftParams[0].value2;
			}

			if (this.paramNum == 2) {
				targetValue = targetCar.craftParams[0].value3;
			}

			// Maps the slider's 0 to 1 range onto steps 1 to 5: 0.3 gives floor(1.2) + 1 = 2, and
			// exactly 1 gives 5.
			var realSliderValue = Mathf.FloorToInt(this.slider.value * 4f) + 1;
			value = realSliderValue == targetValue;
		}
	}
}
