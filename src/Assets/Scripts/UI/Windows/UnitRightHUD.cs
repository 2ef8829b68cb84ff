/*
 * Shows a scroll wheel of unit levels while the camera is in the unit view, and moves the camera
 * to the level picked on it. Awake subscribes to view transitions, location grades, unit-count
 * upgrades, the back button's unit-view event and player loading, and OnDestroy removes them. Init
 * hides the wheel at unit location level 0 and otherwise fills it.
 */
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components.ScrollWheel;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
	public class UnitRightHUD : BaseWindow
	{
		[SerializeField]
		private ScrollWheel scrollWheel;


		void Awake()
		{
			GameController.ViewPathController.OnTransitionStart += OnTransitionStartCallback;
			GameController.ViewPathController.OnTransitionEnd += OnTransitionEndCallback;
			GameController.LocationController.OnGradeLocation += Init;
			scrollWheel.OnSelectPlace += OnSelect;

			GameController.Player.OnUnitCountUpgrade += Init;
			GameController.BackButtonController.OnUnitView += BackButtonControllerOnOnUnitView;


			GameController.instance.OnPlayerLoading += AfterPlayerLoading;

			Init();
		}

		void AfterPlayerLoading()
		{
			GameController.Player.OnUnitCountUpgrade += Init;
		}

		void BackButtonControllerOnOnUnitView(int i)
		{
			// The back button's index is passed to the wheel as if that item had been tapped.
			scrollWheel.OnItemClick(i);
		}

		private void Init()
		{
			var location = GameController.UnitController.GetUnitLocationLevel();
			if (location == 0)
			{
				scrollWheel.gameObject.SetActive(false);
			}
			else
			{
				scrollWheel.gameObject.SetActive(true);
				// The wheel gets one more entry than the location level, so level 2 gives 3
				// entries.
				scrollWheel.Init(location + 1, 0);
			}
		}

		void OnTransitionEndCallback(ViewPathType obj)
		{
			if (obj == ViewPathType.ToUnit)
			{
				// The wheel is rebuilt each time the unit view is reached, so it reflects levels
				// gained while away.
				WindowManager.WindowManager.Instance.Open(new OpenData(windowId, null), false);
				Init();
			}
			else
			{
				WindowManager.WindowManager.Instance.Close(windowId, false);
			}
		}

		private void OnTransitionStartCallback(ViewPathType obj)
		{
			if (obj == ViewPathType.ToUnit)
			{
				WindowManager.WindowManager.Instance.Close(windowId, false);
			}
		}

		void OnDestroy()
		{
			GameController.ViewPathController.OnTransitionStart -= OnTransitionStartCallback;
			GameController.ViewPathController.OnTransitionEnd -= OnTransitionEndCallback;
			GameController.LocationController.OnGradeLocation -= Init;

			GameController.Player.OnUnitCountUpgrade -= Init;
			GameController.BackButtonController.OnUnitView -= BackButtonControllerOnOnUnitView;

			GameController.instance.OnPlayerLoading -= AfterPlayerLoading;
			
			scrollWheel.OnSelectPlace -= OnSelect;
		}

		void OnSelect(int level)
		{
			GameController.ViewPathController.MoveToUnitLevel(level);
		}
	}
}
