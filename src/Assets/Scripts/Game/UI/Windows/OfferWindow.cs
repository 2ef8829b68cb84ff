/*
 * Shows either a purchasable offer or a rewarded-video prompt, chosen by the isVideo flag of the
 * OfferWindowData that CreateWindow casts from WindowData. In offer mode it fills the offer panel
 * and marks the one-time offer as open on the offer controller. Unless the window was opened from
 * a push, it also closes itself when that controller raises OfferFinish, and CloseWindow undoes
 * both steps. In video mode PlayVideo hands off to the video controller. A completed video opens a
 * congratulation box, and closing that box grants the configured main reward.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.Bank;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    public class OfferWindow : BaseWindow 
    {
        [SerializeField] private OfferPanel offerPanel;

        [SerializeField] private GameObject videoPanel;
        [SerializeField] private ResourceDrawer AwardDrawer;

        /// <summary>
        /// Cached cast of WindowData, kept so the close and reopen paths can reuse the same flags
        /// and config.
        /// </summary>
        private OfferWindowData windowData;

        public override void CreateWindow()
        {
            windowData = (OfferWindowData) WindowData;
            if (!windowData.isVideo)
            {
                videoPanel.SetActive(false);
                offerPanel.gameObject.SetActive(true);
                // The panel gets the offer controller's shared end time rather than a time from
                // the window data.
                offerPanel.Init(windowData.CurrentConfig, GameController.OfferController.EndTime, windowData.OneTime);

                GameController.OfferController.OneTimeOfferOpen = windowData.OneTime;
                // Push-opened windows never subscribe, so CloseWindow checks the same flag before
                // unsubscribing and the handler count stays balanced.
                if (!windowData.isPushOpen)
                {
                    GameController.OfferController.OfferFinish += Close;
                }
            }
            else
            {
                videoPanel.SetActive(true);
                offerPanel.gameObject.SetActive(false);
                // Video mode only previews the reward here; it is granted later, in
                // OnCloseMessageBox.
                AwardDrawer.Draw(GameController.ConfigManager.ResourceConfig.videoResource.mainReward);
            }
        }

        /// <summary>
        /// For a one-time offer, closing first asks for confirmation: the cancel button really
        /// closes the offer, and the OK button goes back to it.
        /// </summary>
        public void CloseWithMessage()
        {
            if (windowData.OneTime)
            {
                var data = new MessageBoxWindowData
                {
                    headerKey = "MessageBox_Header_OneTimeOfferWarning",
                    bodyKey = "MESSAGE_BOX_ONETIME_OFFER",
                    needOKButton = true,
                    needMoneyButton = false,
                    needCancleButton = true,
                    OnCancelClick = CloseWindow,
                    OnOKClick = CloseMessageBox
                    ,customIconName = "SkipOneTimeOffer_icon"
                }; 

                // The two trailing flags are passed as shown to the window manager's Open; their
                // meaning lives in that manager.
                WindowManager.WindowManager.Open(WindowId.MessageBox, data, true, false);
            }
            else
                CloseWindow();
        }

        /// <summary>
        /// Reopens the offer window with the same cached data, so it rebuilds through CreateWindow
        /// in the same mode as before.
        /// </summary>
        private void CloseMessageBox()
        {
            WindowManager.WindowManager.Instance.Close(WindowId.MessageBox);
            WindowManager.WindowManager.Open(WindowId.OfferWindow, windowData);
        }

        /// <summary>
        /// Mirrors the offer-mode setup in CreateWindow: it clears the one-time flag and removes
        /// the OfferFinish handler under the same isPushOpen condition.
        /// </summary>
        private void CloseWindow()
        {
            if (!windowData.isVideo)
            {
                GameController.OfferController.OneTimeOfferOpen = false;
                if (!windowData.isPushOpen)
                {
                    GameController.OfferController.OfferFinish -= Close;
                }
            }
            Close();


        }

        /// <summary>
        /// Both handlers are attached before Show, and the window closes at once, so the result
        /// arrives after this window is gone.
        /// </summary>
        public void PlayVideo()
        {
            GameController.VideoController.OnCompleteVideo += OnCompleteVideo;
            GameController.VideoController.OnSkippedVideo += OnSkippedVideo;
            GameController.VideoController.Show();
            Close();
        }

        /// <summary>
        /// Each result handler removes both handlers, so only the first result of one video is
        /// acted on.
        /// </summary>
        private void OnSkippedVideo()
        {
            GameController.VideoController.OnCompleteVideo -= OnCompleteVideo;
            GameController.VideoController.OnSkippedVideo -= OnSkippedVideo;
        }

        private void OnCompleteVideo()
        {
            GameController.VideoController.OnCompleteVideo -= OnCompleteVideo;
            GameController.VideoController.OnSkippedVideo -= OnSkippedVideo;
            WindowManager.WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData()
            {
                OnCloseClick =OnCloseMessageBox,
                needOKButton = true,
                needRewarContainer = true,
                reward = GameController.ConfigManager.ResourceConfig.videoResource.mainReward,
                headerKey = "MAIN_VIDEO_CONGRATULATIONS",
                bodyKey = "MAIN_YOU_GET"
            });
        }

        /// <summary>
        /// Runs when the congratulation box is closed; the reward is added here, together with the
        /// analytics event.
        /// </summary>
        private void OnCloseMessageBox()
        {
            GameController.ResourceController.AddResource(GameController.ConfigManager.ResourceConfig.videoResource.mainReward);
            GAHelper.Instance.DesignEvent("WatchedVideo", "MainScreen");
        }
    }
}
