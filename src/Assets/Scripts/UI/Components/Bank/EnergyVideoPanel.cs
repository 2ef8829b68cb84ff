/*
 * A bank panel that grants energy for watching a rewarded video through
 * GameController.VideoController. Init greys out or colours the panel and starts a cooldown
 * countdown based on the controller's pool state, and it runs again whenever the controller
 * reports that its ready interval has completed. ShowVideo attaches completion and skip handlers
 * before showing the video. Completion grants the configured reward, logs an analytics event and,
 * when another video is available, opens a message box offering it.
 */
using System;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.UI.Components.Bank
{
	public class EnergyVideoPanel : BasePromoBankPanel
	{
		private void Awake()
		{
			this.controller = GameController.VideoController;
			this.controller.OnCompleteReadyInterval += new Action(this.Init);
		}

		private void OnDestroy()
		{
			this.controller.OnCompleteReadyInterval -= new Action(this.Init);
		}

		private void CompleteVideo()
		{
			// Both handlers are detached on either outcome, so each shown video can grant the
			// reward once.
			this.controller.OnCompleteVideo -= new Action(this.CompleteVideo);
			this.controller.OnSkippedVideo -= new Action(this.OnSkippedVideo);
			this.AddAward();
		}

		private void AddAward()
		{
			GameController.ResourceController.AddResource(GameController.ConfigManager.ResourceConfig.videoResource.reward);
			GAHelper.Instance.DesignEvent(new string[]
			{
				"EnergyBought_Video",
				"MainBank"
			});
			// The message box's video button calls ShowVideo again, chaining further rewards while
			// the pool allows.
			if (this.TryShowVideo())
			{
				WindowManager.WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData
				{
					headerKey = "MessageBox_Header_rewardForVideo",
					bodyKey = "EnergyVideo_Message",
					bodyParams = new object[]
					{
						GameController.ConfigManager.ResourceConfig.videoResource.reward.count
					},
					needVideoButton = this.TryShowVideo(),
					OnVideoClick = new Action(this.ShowVideo)
				});
			}
		}

		public void Init()
		{
			// Fetches the controller here if Awake has not yet set it.
			if (this.controller == null)
			{
				this.controller = GameController.VideoController;
			}
			if (this.controller.CanUseFromPool())
			{
				if (!GameController.VideoController.CanUseFromPool())
				{
					this.isCooldown = false;
					this.timerObject.SetActive(false);
					this.grayScale.ActivateGrayscale();
				}
				else
				{
					this.timerObject.SetActive(false);
					this.grayScale.ActivateColor();
				}
			}
			else
			{
				this.isCooldown = true;
				// During cooldown the timer is shown only when the pool would be usable without
				// the network check. The panel stays grey either way.
				if (this.controller.CanUseFromPoolWithoutNetworkCheck())
				{
					this.timerObject.SetActive(true);
				}
				else
				{
					this.timerObject.SetActive(false);
				}
				this.grayScale.ActivateGrayscale();
			}
		}

		public void ShowVideo()
		{
			if (this.TryShowVideo())
			{
				this.controller.OnCompleteVideo += new Action(this.CompleteVideo);
				this.controller.OnSkippedVideo += new Action(this.OnSkippedVideo);
				this.controller.Show();
			}
		}

		private void OnSkippedVideo()
		{
			this.controller.OnCompleteVideo -= new Action(this.CompleteVideo);
			this.controller.OnSkippedVideo -= new Action(this.OnSkippedVideo);
		}

		private bool TryShowVideo()
		{
			return this.controller.CanUseFromPool();
		}

		private void Update()
		{
			if (!this.isCooldown)
			{
				return;
			}
			// endLockInterval is in Unix seconds. Once it is reached, the cooldown ends and the
			// timer hides; until then the remaining seconds are shown as hours, minutes and
			// seconds.
			if (this.controller.Data.endLockInterval - GameController.CurrentUnixTime <= 0)
			{
				this.isCooldown = false;
				this.timerObject.SetActive(false);
				return;
			}
			TimeSpan timeSpan = TimeSpan.FromSeconds((double)(this.controller.Data.endLockInterval - GameController.CurrentUnixTime));
			this.timer.SetParams(new object[]
			{
				timeSpan.Hours,
				timeSpan.Minutes,
				timeSpan.Seconds
			});
		}

		private const string bodyMessage = "EnergyVideo_Message";

		private const string headerMessage = "MessageBox_Header_rewardForVideo";

		[SerializeField]
		private UILocale timer;

		[SerializeField]
		private GameObject timerObject;

		[SerializeField]
		private GrayscaleImage grayScale;

		private bool isCooldown;

		private VideoController controller;
	}
}
