/*
 * Runs a rewarded video from a bank panel and pays a configured coin reward when the video
 * completes. Init shows the reward amount. PlayVideo subscribes to the video controller's complete
 * and skipped events before showing the video, and whichever handler fires removes both
 * subscriptions, so one showing yields one outcome. Completion credits the coins, logs an
 * analytics event and opens a message box; both outcomes then raise the panel's end action.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.UI.Components.Bank
{
	public class VideoPanel : BasePromoBankPanel
	{
		[SerializeField]
		private ResourceDrawer moneyAmount;

		public void Init()
		{
			this.moneyAmount.Draw(GameController.ConfigManager.VideoRewardConfig.coinForVideo);
		}

		/// <summary>
		/// When the video pool cannot supply a video this returns before subscribing, so no
		/// handlers are left attached.
		/// </summary>
		public void PlayVideo()
		{
			if (!GameController.VideoController.CanUseFromPool())
			{
				return;
			}
			GameController.VideoController.OnCompleteVideo += this.OnCompleteVideo;
			GameController.VideoController.OnSkippedVideo += this.OnSkippedVideo;
			GameController.VideoController.Show();
		}

		private void OnSkippedVideo()
		{
			GameController.VideoController.OnCompleteVideo -= this.OnCompleteVideo;
			GameController.VideoController.OnSkippedVideo -= this.OnSkippedVideo;
			this.OnEndAction.SafeInvoke();
		}

		private void OnCompleteVideo()
		{
			GameController.VideoController.OnCompleteVideo -= this.OnCompleteVideo;
			GameController.VideoController.OnSkippedVideo -= this.OnSkippedVideo;
			this.AddAward();
			this.OnEndAction.SafeInvoke();
		}

		private void AddAward()
		{
			GAHelper.Instance.DesignEvent(new string[]
			{
				"WatchedVideo",
				"GetCoin"
			});
			GameController.ResourceController.AddResource(GameController.ConfigManager.VideoRewardConfig.coinForVideo);
			MessageBoxWindowData baseWindowData = new MessageBoxWindowData
			{
				headerKey = "MessageBox_Header_rewardForVideo",
				bodyKey = "MessageBox_Body_rewardForVideo",
				bodyParams = new object[]
				{
					GameController.ConfigManager.VideoRewardConfig.coinForVideo.count
				}
			};
			WindowManager.WindowManager.Open(WindowId.MessageBox, baseWindowData, true, false);
		}
	}
}
