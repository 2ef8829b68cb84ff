/*
 * Fills a congratulation popup's photo, description and name labels from general settings,
 * according to the type in its window data. Location grades format the grade number into the image
 * name and description key and show the unlock label. Hired units and managers use fixed keys,
 * show the hired label and take their display name from the data. For location grades a one-shot
 * handler plays the upgrade sound when the location finishes loading.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
	public class CongratulationWindow : BaseWindow
	{
		[SerializeField] private UILocale description;
		[SerializeField] private UILocale instanceName;
		[SerializeField] private Image backPhoto;
		[SerializeField] private GameObject hiredLabel;
		[SerializeField] private GameObject unlockLabel;
		[SerializeField] private ShareComponent shareComponent;

		public override void CreateWindow()
		{
			shareComponent.Init("CongratulationWindow");

			// parameters[0] must be an int for GradeLocation and a string for the hire types, or
			// the cast fails.
			var data = (CongratulationWindowData) WindowData;
			switch (data.Type)
			{
				case CongratulationWindowType.GradeLocation:
					InitGradeLocationCongrat((int) data.parameters[0]);
					break;
				case CongratulationWindowType.HiredUnit:
					InitHireUnitCongrat((string) data.parameters[0]);
					break;
				case CongratulationWindowType.HiredManager:
					InitHireManagerCongrat((string) data.parameters[0]);
					break;
				default:
					Debug.LogError("No that type of congratulation window");
					break;
			}
		}

		private void InitGradeLocationCongrat(int grade)
		{
			backPhoto.sprite = GameController.IconsManager.GetIcon(string.Format(GameController.ConfigManager.GeneralSettings.congratulationGradeLocationImage, grade));
			description.SetNewToken(string.Format(GameController.ConfigManager.GeneralSettings.congratulationGradeLocationLocalKey, grade));
			unlockLabel.SetActive(true);
			hiredLabel.SetActive(false);
			instanceName.SetNewToken(GameController.ConfigManager.GeneralSettings.locationLocalKey);
			// The location name token takes the grade as its parameter.
			instanceName.SetParams(grade); 
			
			// The handler removes itself on the first load event, so the sound plays once per
			// grade congratulation.
			GameController.LocationController.OnLoadLocation += OnLoadLocationComplete;
		}

		private void OnLoadLocationComplete()
		{
			GameController.LocationController.OnLoadLocation -= OnLoadLocationComplete;
			SoundsController.instance.PlaySound(SoundEvent.locationUpgrade);
		}

		private void InitHireUnitCongrat(string name)
		{
			backPhoto.sprite = GameController.IconsManager.GetIcon(GameController.ConfigManager.GeneralSettings.congratulationHireUnitImage);
			description.SetNewToken(GameController.ConfigManager.GeneralSettings.congratulationHireUnitLocalKey);
			unlockLabel.SetActive(false);
			hiredLabel.SetActive(true);
			instanceName.SetNewToken(name);
		}

		private void InitHireManagerCongrat(string name)
		{
			backPhoto.sprite = GameController.IconsManager.GetIcon(GameController.ConfigManager.GeneralSettings.congratulationHireManagerImage);
			description.SetNewToken(GameController.ConfigManager.GeneralSettings.congratulationHireManagerLocalKey);
			unlockLabel.SetActive(false);
			hiredLabel.SetActive(true);
			instanceName.SetNewToken(name);
		}
	}

	/// <summary>
	/// Data for the popup: Type picks the layout and parameters carries its single argument.
	/// </summary>
	public class CongratulationWindowData : BaseWindowData
	{
		public CongratulationWindowType Type;
		public object[] parameters;
	}
}
