/*
 * Window tied to the camera's left view path. It opens when a transition to Left ends, and closes
 * when a transition to Left starts or when a transition to any other path ends. Its grade item
 * opens the location upgrade window and its video item opens a video offer. The video item is
 * shown only while VideoController.CanUseFromPool() is true, checked when the window is created
 * and every 10 seconds after that.
 */
using Assets.Scripts.Game.CameraController;
using static Assets.Scripts.Game.Logic.GameController;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components.BossWindow;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
	public class LeftBossWindow : BaseWindow
	{
		[SerializeField] private BossWindowItem gradeItem;
		[SerializeField] private BossWindowItem videoItem;

		private void Awake()
		{
			Game.Logic.GameController.ViewPathController.OnTransitionStart += OnTransitionStart;
			Game.Logic.GameController.ViewPathController.OnTransitionEnd += OnTransitionEnd;

			// Both items share one handler, which tells them apart by the BossItemType they pass.
			gradeItem.OnClick += OnClick;
			videoItem.OnClick += OnClick;
		}

		private void OnDestroy()
		{
			Game.Logic.GameController.ViewPathController.OnTransitionStart -= OnTransitionStart;
			Game.Logic.GameController.ViewPathController.OnTransitionEnd -= OnTransitionEnd;
		}

		private void OnClick(BossItemType bossItemType)
		{
			if (bossItemType == BossItemType.Grade)
			{
				WindowManager.WindowManager.Open(WindowId.UpgradeLocation);
			}

			if (bossItemType == BossItemType.Video)
			{
				WindowManager.WindowManager.Open(WindowId.OfferWindow, new OfferWindowData()
				{
					isVideo = true
				});
			}
		}

		private void OnTransitionEnd(ViewPathType viewPathType)
		{
			if (viewPathType == ViewPathType.Left)
			{
				WindowManager.WindowManager.Open(windowId);
			}
			else
			{
				WindowManager.WindowManager.Instance.Close(windowId, false);
			}
		}

		private void OnTransitionStart(ViewPathType viewPathType)
		{
			if (viewPathType == ViewPathType.Left)
			{
				// The window is closed as a transition into Left starts, and OnTransitionEnd
				// reopens it once that transition finishes.
				WindowManager.WindowManager.Instance.Close(windowId, false);
			}
		}

		public override void CreateWindow()
		{
			base.CreateWindow();
			InitGradeComponent();
			InitEnergyComponent();
		}

		private void InitGradeComponent()
		{
			gradeItem.Fill();
		}

		private void InitEnergyComponent()
		{
			videoItem.Fill();
			videoItem.gameObject.SetActive(VideoController.CanUseFromPool());
        }

		/// <summary>
		/// Seconds accumulated since the last video availability check.
		/// </summary>
		private float _currentTime;
        private float timeInterval = 10;

        private void Update()
        {
	        _currentTime += Time.deltaTime;
	        // When the interval is reached the timer resets to 0 and any overshoot is dropped. At
	        // 0.02 s per frame, for example, the check runs about every 500 frames.
	        if (_currentTime >= timeInterval)
	        {
		        _currentTime = 0;
		        videoItem.gameObject.SetActive(VideoController.CanUseFromPool());
	        }
        }
    }
}
