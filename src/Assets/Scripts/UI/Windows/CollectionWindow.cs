/*
 * Shows a paged list of collection cars; selecting one draws its model and info in the
 * customization place, or a placeholder if the player does not own it. The window follows
 * view-path transitions: it closes when a transition into the collection place starts and opens
 * when that transition ends, closing at the end of any other transition. Viewing a new car marks
 * it seen and refreshes the collection notification count and progress. Closing marks all cars
 * seen, returns to the previous position and shows the rate prompt if a reward was taken.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.Collection;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
	public class CollectionWindow : BaseWindow
	{
		private ViewPathType startViewPath;

		[SerializeField] private ProgressCollection progress;
		[SerializeField] private CollectionCarInfo carInfo;
		[SerializeField] private ScrollController carList;

		/// <summary>
		/// Set when the progress panel hands out a reward and reset on each CreateWindow; read on
		/// close to decide on the rate prompt.
		/// </summary>
		private bool isGetReward;

		private void Awake()
		{
			GameController.ViewPathController.OnTransitionStart += OnTransitionStartCallback;
			GameController.ViewPathController.OnTransitionEnd += OnTransitionEndCallback;

			GameController.UiNotificationManager.SetNotificationValue("collection",
				GameController.UserData.collections.GetNewCars().Count);
			carList.OnDrawCollectionCar += OnDrawCollectionCar;
			carList.FillPages();

			GameController.LocationController.OnLoadLocation += AddListenerAfterLocationGrade;
			progress.OnGetRewardFromWindow += OnGetRewardFromWindow;
		}

		private void OnGetRewardFromWindow()
		{
			isGetReward = true;
		}

		/// <summary>
		/// Removes then re-adds both transition handlers after a location loads, which re-registers
		/// them without registering them twice.
		/// </summary>
		private void AddListenerAfterLocationGrade()
		{
			GameController.ViewPathController.OnTransitionStart -= OnTransitionStartCallback;
			GameController.ViewPathController.OnTransitionEnd -= OnTransitionEndCallback;

			GameController.ViewPathController.OnTransitionStart += OnTransitionStartCallback;
			GameController.ViewPathController.OnTransitionEnd += OnTransitionEndCallback;
		}

		private void OnDrawCollectionCar(OneCar oneCar)
		{
			// Clears the previously shown car first, so only the selected one is in the place.
			GameController.CustomizationPlace.Destroy();

			if (!GameController.UserData.collections.ExistCar(oneCar.ID))
			{
				carInfo.gameObject.SetActive(false);
				GameController.CustomizationPlace.EnablePlaceHolder();
				return;
			}

			GameController.CustomizationPlace.CreateCar(oneCar, new List<CanCustomizeElement>());
			carInfo.gameObject.SetActive(true);
			carInfo.InitComponent(oneCar);

			// Only the first view of a new car marks it seen and refreshes the notification count
			// and progress.
			if (GameController.UserData.collections.IsNewCar(oneCar.ID))
			{
				GameController.UserData.collections.MarkCarIsView(oneCar.ID);
				GameController.UiNotificationManager.SetNotificationValue("collection",
					GameController.UserData.collections.GetNewCars().Count);
				progress.Init();
			}
		}

		private void OnTransitionEndCallback(ViewPathType obj)
		{
			if (obj == ViewPathType.CollectionPlace)
			{
				WindowManager.WindowManager.Instance.Open(new OpenData(windowId));
			}
			else
			{
				WindowManager.WindowManager.Instance.Close(windowId, false);
			}
		}

		private void OnTransitionStartCallback(ViewPathType obj)
		{
			if (obj == ViewPathType.CollectionPlace)
			{
				WindowManager.WindowManager.Instance.Close(windowId, false);
			}
			else
			{
				// Remembers the target of the latest transition that does not lead to the
				// collection place.
				startViewPath = obj;
			}
		}

		public override void CreateWindow()
		{
			// Each open resets the reward flag, hides car info until a car is drawn and redraws
			// the list from its reset order.
			GAHelper.Instance.DesignEvent("CollectionOpened");
			isGetReward = false;
			progress.Init();
			carInfo.gameObject.SetActive(false);
			carInfo.ResetCar();
			carList.ResetSiblising();
			carList.DrawScroll();
		}

		public void CloseButtonListener()
		{
			GameController.UserData.collections.MarkAllIsView();
			GameController.UiNotificationManager.SetNotificationValue("collection",
				GameController.UserData.collections.GetNewCars().Count);
			GameController.CustomizationPlace.Destroy();
			GameController.instance.OpenPreviousPosition();

			if (isGetReward)
			{
				GameController.RateController.ShowRate();
			}
		}

		/// <summary>
		/// Unsubscribes every handler added in Awake and by location reloads.
		/// </summary>
		private void OnDestroy()
		{
			GameController.ViewPathController.OnTransitionStart -= OnTransitionStartCallback;
			GameController.ViewPathController.OnTransitionEnd -= OnTransitionEndCallback;
			carList.OnDrawCollectionCar -= OnDrawCollectionCar;
			GameController.LocationController.OnLoadLocation -= AddListenerAfterLocationGrade;
			progress.OnGetRewardFromWindow -= OnGetRewardFromWindow;
		}
	}
}
