/*
 * Race step where the player picks which free car enters a race. FillData lists owned cars that
 * are not already racing and preselects the race's target car, or the first one. The next and
 * previous buttons cycle that list with wraparound, and ShowCar redraws the name and icon, or
 * shows a no-car block when the list is empty. The one green button, priced at the race price,
 * reserves the chosen car's place and reloads the open quest details window.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows.Quests.Races
{
	internal class CarSelectionStepRaceContainer : BaseRaceContainer
	{
		#region Fields

		[SerializeField]
		private UILocale carName;
		[SerializeField]
		private Image carIcon;
		[SerializeField]
		private GameObject carBlock;
		[SerializeField]
		private GameObject noCarBlock;

		[SerializeField]
		private string buttonToken = "RACE_CHOOSE_CAR";
		[SerializeField]
		private string noCarToken = "RACE_NO_CAR";

		private SimpleRaceQuest quest;
		private List<OneReadyCar> cars = new List<OneReadyCar>();
		private int selectedIndex;

		#endregion

		public override void FillData(SimpleRaceQuest quest)
		{
			this.quest = quest;
			// Null entries and cars already in a race are skipped; the list is rebuilt on every
			// FillData, so the selection is recomputed too.
			cars = GameController.Inventory.Data.cars.Where(car => car != null && !car.isInRace).ToList();

			// Index 0 is the fallback when the target car is not free, and also when the list is
			// empty; ShowCar and OnProgress guard the empty case before indexing.
			selectedIndex = cars.FindIndex(car => car.ID == quest.raceTemplate.targetCarID);
			if (selectedIndex < 0)
			{
				selectedIndex = 0;
			}

			ShowCar();
		}

		public void OnNextCarClick()
		{
			if (cars.Count == 0)
			{
				return;
			}
			selectedIndex = (selectedIndex + 1) % cars.Count;
			ShowCar();
		}

		public void OnPreviousCarClick()
		{
			if (cars.Count == 0)
			{
				return;
			}
			// Adding Count before subtracting keeps the result non-negative: with 3 cars and index
			// 0, (0+3-1)%3 gives 2, the last car.
			selectedIndex = (selectedIndex + cars.Count - 1) % cars.Count;
			ShowCar();
		}

		private void ShowCar()
		{
			var hasCar = cars.Count > 0;
			carBlock.SetActive(hasCar);
			noCarBlock.SetActive(!hasCar);
			if (!hasCar)
			{
				return;
			}

			var car = cars[selectedIndex].data;
			carName.SetNewToken(car.GetNameKey());
			carIcon.sprite = GameController.IconsManager.GetIcon(car.GetIcon());
		}

		public override QuestButtonType GetButtonType(int num)
		{
			return QuestButtonType.Green;
		}

		public override void InitTargetButton(QuestButton targetButton, int num)
		{
			targetButton.Init(buttonToken, quest.raceTemplate.price, 0, false);
		}

		public override bool OnProgress(WorkshopButton workshopButton, int num)
		{
			// With no free car, a message box shows the no-car token and nothing is reserved.
			if (cars.Count == 0)
			{
				WindowManager.WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData { bodyKey = noCarToken });
				return false;
			}

			quest.ReserveCar(cars[selectedIndex].placeNum);

			// the race container shows the boosts step while the car is being deployed
			quest.wasCarDeployed = true;
			// The flag is true only while this LoadInfo call runs and is cleared straight after;
			// the reload happens only if the window GetOpenWindow returns is a
			// QuestDetailsWindows.
			var window = WindowManager.WindowManager.Instance.GetOpenWindow() as QuestDetailsWindows;
			if (window != null)
			{
				window.LoadInfo(quest, string.Empty);
			}
			quest.wasCarDeployed = false;

			return false;
		}
	}
}
