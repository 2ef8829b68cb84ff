/*
 * Settings panel for music and sound mute, language choice, build version and the "fb" social
 * connect state. Awake subscribes to the language toggle and both sound components, and OnDestroy
 * removes those same handlers. CreateWindow refreshes the controls on every opening, logs the
 * opening and caches the login state in isLogin. DrawSocialButton reads isLogin to choose between
 * the connect and disconnect containers. FbButtonListener either logs out at once or starts an
 * auth request, and ClickFbButton blocks further taps until the logout branch or a callback clears
 * it.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.Social;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.LanguageToggle;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    public class SettingsWindow : BaseWindow
    {
        [SerializeField]
        private ToggleContainer toggleContainer;
        [SerializeField]
        private UILocale buildLabel;
        [SerializeField]
        private ResourceDrawer loginPriceLabel;
        [SerializeField]
        private GameObject ConnectContainer;
        [SerializeField]
        private GameObject DisconnectContainer;
        [SerializeField]
        private GameObject PriceContainer;

        [SerializeField]
        private SoundComponent musiComponent;
        [SerializeField]
        private SoundComponent soundComponent;

        /// <summary>
        /// Stops a second connect or disconnect from starting while one is still being handled.
        /// </summary>
        private bool ClickFbButton;
        /// <summary>
        /// Local copy of the login state; set to true as soon as auth starts, then overwritten by
        /// whichever callback runs.
        /// </summary>
        private bool isLogin;

        private void Awake()
        {
            toggleContainer.OnChangeLanguage += OnChangeLanguage;
            musiComponent.OnChangeValue += ChangeSoundValue;
            soundComponent.OnChangeValue += ChangeSoundValue;
            BuildLanguageContainer();
        }

        private void ChangeSoundValue(SoundType type, bool isMute)
        {
            // SoundType values other than Music and Sound are ignored.
            switch (type)
            {
                case SoundType.Music:
                    GameController.UserData.soundData.MusicMute = isMute;
                    break;
                case SoundType.Sound:
                    GameController.UserData.soundData.SoundMute = isMute;
                    break;
            }
        }

        public override void CreateWindow()
        {
            GAHelper.Instance.DesignEvent("ShowSettings");
            musiComponent.Init();
            soundComponent.Init();
            ClickFbButton = false;
            // Built here as well as in Awake, so the selected toggle matches the saved locale each
            // time the window opens.
            BuildLanguageContainer();
            buildLabel.SetParams(Application.version);
            isLogin = SocialHelper.Instance.IsLoggedIn();
            DrawSocialButton();
        }

        private void BuildLanguageContainer()
        {
            // The selector is hidden only when exactly one language is configured; otherwise it is
            // shown and set to the saved locale.
            if (GameController.ConfigManager.Localization.languages.Count == 1)
            {
                toggleContainer.gameObject.SetActive(false);
                return;
            }
            toggleContainer.gameObject.SetActive(true);
            toggleContainer.InitToggle(PlayerPrefs.GetString(Constants.PrefNames.CURRENT_LOCALE));
        }

        private void DrawSocialButton()
        {
            if (isLogin)
            {
                ConnectContainer.SetActive(false);
                DisconnectContainer.SetActive(true);
            }
            else
            {
                ConnectContainer.SetActive(true);
                DisconnectContainer.SetActive(false);
                // The award price appears only while logged out and before the award has been
                // received.
                if (!GameController.UserData.socialData.isGetAward)
                {
                    PriceContainer.SetActive(true);
                    loginPriceLabel.Draw(GameController.ConfigManager.SocialConfig.facebookAward);
                }
                else
                {
                    PriceContainer.SetActive(false);
                }
            }
        }

        private void OnChangeLanguage(string lng)
        {
            string locale = PlayerPrefs.GetString(Constants.PrefNames.CURRENT_LOCALE);
            // Choosing the locale that is already active does nothing, so no switch event is
            // logged for it.
            if (locale != lng)
            {
                Locale.Instance.SetLocale(lng);
                GAHelper.Instance.DesignEvent("SwithLanguage", lng);
            }
        }

        public void FbButtonListener()
        {
            if (ClickFbButton)
            {
                return;
            }
            ClickFbButton = true;

            if (isLogin)
            {
                // Logout finishes within this call, so the guard is cleared and the buttons are
                // redrawn at once.
                isLogin = false;
                SocialHelper.Instance.LogOut();
                GameController.instance.RotateLeftButtons();
                ClickFbButton = false;
                DrawSocialButton();
            }
            else
            {
                // isLogin is set before the result is known; AuthCallback or NoInternetCallback
                // replace it.
                isLogin = true;
                GameController.utils.SocialAuth("fb", AuthCallback, NoInternetCallback);
            }
        }

        private void NoInternetCallback()
        {
            // With no connection, the early login flag is reverted and another tap is allowed; the
            // buttons are not redrawn.
            isLogin = false;
            ClickFbButton = false;
        }

        private void AuthCallback(bool result)
        {
            // The buttons are redrawn only on success; after a failure the message box opens and
            // the containers stay as they were.
            isLogin = result;
            if (result)
            {
                GAHelper.Instance.DesignEvent
                (
                    "LoginFB",
                    "SettingsWindow"
                );
                DrawSocialButton();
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
            // The guard is cleared after both outcomes.
            ClickFbButton = false;
        }

        private void OnDestroy()
        {
            toggleContainer.OnChangeLanguage -= OnChangeLanguage;
            musiComponent.OnChangeValue -= ChangeSoundValue;
            soundComponent.OnChangeValue -= ChangeSoundValue;
        }
    }
}
