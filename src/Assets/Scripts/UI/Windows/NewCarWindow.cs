/*
 * Shows collection progress and a reward choice for a new car. CreateWindow reads NewCarData from
 * pg, fills the progress bar and count text, and draws the first award at its regular amount and
 * at a multiplied video amount. The video button is swapped for its disabled copy when no video is
 * available. Each reward button invokes its callback from the data and then closes the window.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows.WindowData;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
	public class NewCarWindow : BaseWindow
	{
		private NewCarData data;
		[SerializeField] private ResourceDrawer rewardButton;
		[SerializeField] private GameObject videoButton;
		[SerializeField] private GameObject videoButtonDisable;
		[SerializeField] private ResourceDrawer videoReward;
		[SerializeField] private ResourceDrawer videoRewardDisable;
		[SerializeField] private UILocale progressText;
		[SerializeField] private Image fillImage;

		public override void CreateWindow()
		{
			data = pg as NewCarData;
			FillProgress(data.fill);
			progressText.SetParams(data.count, data.maxCount);
			// Only the first entry of the award list is read or drawn.
			var regularValue = data.award.awards[0].count;
			// Rounded up: a multiplier of 1.5 on 7 gives 10.5, shown as 11.
			var multyValue = Mathf.CeilToInt(GameController.ConfigManager.CollectionsConfig.videoMultiplier * regularValue);
			rewardButton.Draw(data.award.awards[0].typeResource, regularValue);
			videoReward.Draw(data.award.awards[0].typeResource, multyValue);
			videoRewardDisable.Draw(data.award.awards[0].typeResource, multyValue);

			if (GameController.VideoController.CanUseFromPool())
			{
				videoButton.SetActive(true);
				videoButtonDisable.SetActive(false);
			}
			else
			{
				videoButton.SetActive(false);
				videoButtonDisable.SetActive(true);
			}
		}

		private void FillProgress(float progress)
		{
			// Expects a 0–1 fraction, as Image.fillAmount does.
			fillImage.fillAmount = progress;
		}

		public void GetReward()
		{
			data.GetReward.SafeInvoke();
			Close();
		}

		public void GetVideoReward()
		{
			data.GetVideoReward.SafeInvoke();
			Close();
		}
	}
}
