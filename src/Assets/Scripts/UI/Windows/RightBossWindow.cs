/*
 * Shows a right-side panel with a social login item and an action item, opened and closed in step
 * with camera path transitions. Awake routes both items' clicks into one handler and subscribes to
 * the view path controller's start and end events. The window closes as the FromMain0ToShop1
 * transition starts and reopens when it ends, and any other transition closes it once it ends.
 * Each frame, Update shows the action item only while an offer is active and the social item only
 * while the player is logged out. The clickFb flag blocks repeat login requests until one of the
 * two auth callbacks clears it.
 */
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.Social;
using Assets.Scripts.UI.Components.BossWindow;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    public class RightBossWindow : BaseWindow
    {
        [SerializeField]
        private BossWindowItem socialItem;
        [SerializeField]
        private BossWindowItem actionItem;

        /// <summary>
        /// Set while a social auth request is pending; only AuthCallback or NoInternetCallback
        /// clear it again.
        /// </summary>
        private bool clickFb;

        private void Awake()
        {
            GameController.ViewPathController.OnTransitionStart += OnTransitionStart;
            GameController.ViewPathController.OnTransitionEnd += OnTransitionEnd;
            socialItem.OnClick += OnClick;
            actionItem.OnClick += OnClick;
        }

        private void OnClick(BossItemType bossItemType)
        {
            if (bossItemType.Equals(BossItemType.Action))
            {
                GameController.instance.TouchInAction();
            }
            if (bossItemType.Equals(BossItemType.Social))
            {
                // Taps are ignored while an earlier auth request is still in flight.
                if (clickFb)
                {
                    return;
                }
                clickFb = true;
                GameController.utils.SocialAuth("fb", AuthCallback, NoInternetCallback);
            }
        }

        private void NoInternetCallback()
        {
            clickFb = false;
        }

        private void AuthCallback(bool result)
        {
            if (result)
            {
                GAHelper.Instance.DesignEvent
                (
                    "LoginFB",
                    "MainScreen"
                );
            }
            else
            {
                WindowManager.WindowManager.Open
                (
                    WindowId.MessageBox,
                    new MessageBoxWindowData
                    {
                        headerKey = "MessageBox_Header_FBLoginError",
                        bodyKey = "MessageBox_Body_FBLoginError",
                        isAlert = true
                    }
                );
            }
            // Cleared after both success and failure so the item can be tapped again.
            clickFb = false;
        }

        private void OnTransitionEnd(ViewPathType viewPathType)
        {
            if (viewPathType == ViewPathType.FromMain0ToShop1)
            {
                WindowManager.WindowManager.Open(windowId);
            }
            else
            {
                // Any transition other than FromMain0ToShop1 leaves the window closed once it
                // ends.
                WindowManager.WindowManager.Instance.Close(windowId);
            }
        }

        private void OnTransitionStart(ViewPathType viewPathType)
        {
            if (viewPathType == ViewPathType.FromMain0ToShop1)
            {
                WindowManager.WindowManager.Instance.Close(windowId);
            }
        }

        public override void CreateWindow()
        {
            base.CreateWindow();
            InitSocialComponent();
            InitActionComponent();
        }

        private void InitSocialComponent()
        {
            socialItem.Fill();
        }

        private void InitActionComponent()
        {
            actionItem.Fill();
        }

        private void Update()
        {
            // Visibility is polled every frame rather than driven by events, so a change in offer
            // or login state shows on the next frame.
            actionItem.gameObject.SetActive(GameController.OfferController.OfferIsActive);
            socialItem.gameObject.SetActive(!SocialHelper.Instance.IsLoggedIn());
        }
    }
}
