/*
 * Keeps the player's saved profile in step with the server at app start, on social login, on
 * logout and during play. The constructor hooks game events. Resource and grade changes mark a
 * pending save, and each fixed tick uploads the local data once the player is logged in and a
 * first sync has completed. At start the server profile is compared with the local version, which
 * leads to an upload, a cloud reload or a logout. On social login, dialogs let the player choose
 * between local and cloud progress.
 */
namespace Assets.Scripts.Game.ProfileSync
{
    using System;
    using Scripts.UI.WindowManager;
    using Scripts.UI.Windows;
    using Scripts.UI.Windows.WindowData;
    using UnityEngine;
    using Assets.Scripts.Game.Logic;
    using Assets.Scripts.Game.UserData;
    using Assets.Scripts.Social;
    using Assets.Scripts.GameAnalytics;
    using Assets.Scripts.UI.WindowManager;

    public class ProfileController
    {
        /// <summary>
        /// Decides the version outcomes: whether the cloud profile matches, must be rejected, can
        /// be migrated, or belongs to the current social account.
        /// </summary>
        private ProfileComparator _comparator;

	    /// <summary>
	    /// The one network wrapper for all profile requests; the heartbeat is built on this same
	    /// instance.
	    /// </summary>
	    private ProfileNetwork _network;

        private HeartBeatProfile _heartBeat;

        /// <summary>
        /// Raised after a first link with local progress when the user data shows the social award
        /// has not yet been taken.
        /// </summary>
        public event Action OnShowRewardWindow;

        /// <summary>
        /// Reports how the start-up check ended: true when local data was uploaded or cloud data
        /// loaded, false on an auth error, a rejected version or a failed upload.
        /// </summary>
        public event Action<bool> OnCompleteUpdateProfile;

        /// <summary>
        /// Subscribes to singletons, so GameController, its resource and grade controllers, and
        /// SocialHelper must already exist when this is constructed.
        /// </summary>
        public ProfileController()
        {
            _comparator = new ProfileComparator();
            _network = new ProfileNetwork();
            _heartBeat = new HeartBeatProfile(_network);

            SocialHelper.Instance.OnLogout += this.OnLogout;
            GameController.instance.OnSocialLogin += this.OnSocialLogin;
            GameController.instance.OnFixedUpdate += this.OnFixedUpdate;
            GameController.ResourceController.OnNeedForceSave += this.OnNeedForceSave;
            GameController.GradeController.GradeComponentStateChanged += this.OnGradeComponentStateChanged;
        }

        /// <summary>
        /// A request to upload on the next fixed tick that passes the gates; it is cleared whenever
        /// a gate fails, so changes made before the first sync are not queued for later.
        /// </summary>
        private bool needForceSave = false;

        /// <summary>
        /// Seconds of fixed time since the last upload or reset, compared against the send
        /// interval.
        /// </summary>
        private float fixedTimer = 0;
        private void OnGradeComponentStateChanged()
        {
            needForceSave = true;
        }

        private void OnNeedForceSave(Game.UserResources.TypeResources typeResources, bool needSave)
        {
            if (needSave)
            {
                needForceSave = true;
            }
        }

        /// <summary>
        /// Runs every fixed tick and checks its gates in order: application started, player logged
        /// in, first sync complete. Failing any gate drops the pending flag.
        /// </summary>
        private void OnFixedUpdate()
        {
            if (!GameController.instance.isStartApplication)
            {
                needForceSave = false;
                return;
            }

            if (!SocialHelper.Instance.IsLoggedIn())
            {
                needForceSave = false;
                return;
            }

            // COMPLETE_SYNC is set to 1 only after a successful upload or a cloud load, and reset
            // to 0 on logout, so periodic saving starts only after the profile has been reconciled
            // once.
            int isComplete = PlayerPrefs.GetInt(Constants.PrefNames.COMPLETE_SYNC, 0);

            if (isComplete == 0)
            {
                needForceSave = false;
                fixedTimer = 0;
                return;
            }

            // The pending upload is sent before the timer is checked, so a timer expiry below is
            // uploaded on the following tick.
            if (needForceSave)
            {
                needForceSave = false;
                fixedTimer = 0;
                SendUserData(GameController.UserData);
            }

            // A positive saveInterval from the version controller overrides the general setting.
            // For example, with an interval of 30 and a fixed step of 0.02, about 1500 ticks pass
            // before the flag is set.
            float sendInterval = GameController.ConfigManager.GeneralSettings.sendInteval;
            if (GameController.VersionController.saveInterval > 0)
            {
                sendInterval = GameController.VersionController.saveInterval;
            }

            fixedTimer += Time.fixedDeltaTime;
            if (fixedTimer > sendInterval)
            {
                needForceSave = true;
                fixedTimer = 0;
            }
        }

        /// <summary>
        /// Only marks a pending upload; the send happens on the next fixed tick and only if its
        /// gates pass.
        /// </summary>
        public void ForceSync()
        {
            needForceSave = true;
        }

        /// <summary>
        /// Uses the same gates as the fixed tick but sends at once, because no further tick may
        /// follow the quit; the flag and timer are reset so no second send is queued.
        /// </summary>
        public void OnQuitSave()
        {
            if (!GameController.instance.isStartApplication)
            {
                return;
            }

            if (!SocialHelper.Instance.IsLoggedIn())
            {
                return;
            }
            
            int isComplete = PlayerPrefs.GetInt(Constants.PrefNames.COMPLETE_SYNC, 0);

            if (isComplete == 0)
            {
                return;
            }

            needForceSave = false;
            fixedTimer = 0;
            SendUserData(GameController.UserData);
        }

        /// <summary>
        /// Clearing both preference flags stops periodic uploads and makes the next login run the
        /// full reconciliation again.
        /// </summary>
        private void OnLogout()
        {
            PlayerPrefs.SetInt(Constants.PrefNames.COMPLETE_SYNC, 0);
            PlayerPrefs.SetInt(Constants.PrefNames.COMPLETE_BLOCK_SHEME, 0);
            _heartBeat.StopBeat();
        }

        public void StartBeat()
        {
            if (SocialHelper.Instance.IsLoggedIn())
            {
                _heartBeat.StartBeat();
            }
        }
        
        /// <summary>
        /// The result arrives later through SuccessMobileAuth or ErrorMobileAuth.
        /// </summary>
        public void CheckStartProfile()
        {
	        _network.OnErrorMobileAuth += this.ErrorMobileAuth;
            _network.OnSuccessMobileAuth += this.SuccessMobileAuth;
            _network.MobileAuth();
            this.SendAnalyticsEvent("StartCheckProfile");
        }

        /// <summary>
        /// A null container means the server holds no profile for this user, so the local data is
        /// tagged with the social id and uploaded as the first copy.
        /// </summary>
        private void SuccessMobileAuth(UserDataContainer userDataContainer)
        {
            if (userDataContainer == null)
            {
                GameController.UserData.generalData.fbUserId = SocialHelper.Instance.GetSocialUserId();
                GameController.UserData.generalData.Invalidate();
                this.SendMobileAuthData(GameController.UserData);
                this.SendAnalyticsEvent("NotExistStartProfile");
            }
            else
            {
                // When the versions match, the local data stays authoritative and is uploaded.
                if (_comparator.ChecProfileVersion(userDataContainer, GameController.UserData.generalData.userDataVersion))
                {
                    this.SendAnalyticsEvent("EquelsProfile");
                    this.SendMobileAuthData(GameController.UserData);
                }
                else
                {
                    this.SendAnalyticsEvent("NotEqualsProfile");
                    // A rejected cloud version logs the player out and reports failure.
                    if (_comparator.IsRejectVersion(userDataContainer))
                    {
                        this.SendAnalyticsEvent("LogoutFromStartApp");
                        SocialHelper.Instance.LogOut();
                        OnCompleteUpdateProfile.SafeInvoke(false);
                    }
                    else
                    {
                        this.SendAnalyticsEvent("CloudFromStart");
                        // Otherwise the cloud copy is migrated and loaded in place of local data;
                        // this branch makes no upload.
                        userDataContainer.Migrate();
                        GameController.UserData.ReloadUserData(userDataContainer.GetUserDataJson(userDataContainer));
                        OnCompleteUpdateProfile.SafeInvoke(true);
                    }
                }
            }
        }

        private void ErrorMobileAuth(string errorMessage)
        {
            OnCompleteUpdateProfile.SafeInvoke(false);
        }

        /// <summary>
        /// The handlers are removed again in both the success and the error callback, so each login
        /// attempt handles exactly one response.
        /// </summary>
        private void OnSocialLogin()
        {
            _network.OnErrorSocialAuth += this.ErrorSocialMobileAuth;
            _network.OnSuccessSocialAuth += this.SuccessSocialMobileAuth;
            _network.SocialMobileAuth();
        }

        public void RefreshSocialLogin()
        {
            OnSocialLogin();
        }
        
        private void SuccessSocialMobileAuth(UserDataContainer userDataContainer)
        {
            _network.OnErrorSocialAuth -= this.ErrorSocialMobileAuth;
            _network.OnSuccessSocialAuth -= this.SuccessSocialMobileAuth;

            // wasLogout false is treated as the first link on this install ("Left" scheme); a
            // later login after a logout goes through the "Right" scheme.
            if (!GameController.UserData.socialData.wasLogout)
            {
                this.LeftBlockSchemeFromLogin(userDataContainer);
                this.SendAnalyticsEvent("FirstFBLogin");
            }
            else
            {
                this.RightBlockSchemeFromLigin(userDataContainer);
                this.SendAnalyticsEvent("FBLogin");
            }
        }

        /// <summary>
        /// Sends a two-part design event whose first part is always "FBSync".
        /// </summary>
        public void SendAnalyticsEvent(string eventParam)
        {
            var mainEvent = "FBSync";

            GAHelper.Instance.DesignEvent(new string[] { mainEvent, eventParam});
        }

        /// <summary>
        /// With no server profile, local progress becomes this account's cloud copy, the block
        /// scheme is marked done and the reward may be offered. Otherwise the player chooses in the
        /// account sync window.
        /// </summary>
        private void LeftBlockSchemeFromLogin(UserDataContainer userDataContainer)
        {
            if (userDataContainer == null)
            {
                this.SendAnalyticsEvent("LeftNotExistProfile");
                GameController.UserData.generalData.fbUserId = SocialHelper.Instance.GetSocialUserId();
                GameController.UserData.generalData.Invalidate();
                PlayerPrefs.SetInt(Constants.PrefNames.COMPLETE_BLOCK_SHEME, 1);
                this.SendUserData(GameController.UserData);
                if (!GameController.UserData.socialData.isGetAward)
                {
                    OnShowRewardWindow.SafeInvoke();
                }
            }
            else
            {
                this.SendAnalyticsEvent("LeftExistProfile");
                WindowManager.Open(
                WindowId.SyncAccounts,
                new SyncAccountData
                {
                    cloudData = userDataContainer
                });
            }
        }

        /// <summary>
        /// After an earlier logout: with no cloud profile, an unclosable box offers only resetting
        /// progress or logging out. With a cloud profile, a local profile already tied to this
        /// social id gets the account sync window, and any other local profile gets the
        /// local-or-cloud choice.
        /// </summary>
        private void RightBlockSchemeFromLigin(UserDataContainer userDataContainer)
        {
            if (userDataContainer == null)
            {
                this.SendAnalyticsEvent("RightNoProgress");
                WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData()
                {
                    needOKButton = true,
                    needCancleButton = true,
                    textOK = "RESET_PROGRESS_OK_BUTTON",
                    headerKey = "RESET_PROGRESS_TITLE",
                    bodyKey = "RESET_PROGRESS_MESSAGE",
                    textCancel = "RESET_PROGRESS_CANCEL_BUTTON",
                    OnCancelClick = () =>
                    {
                        this.SendAnalyticsEvent("SelectLogout");
                        OnCloseRejectClick();
                    },
                    
                    OnOKClick = () =>
                    {
                        this.SendAnalyticsEvent("SelectClearProfile");
                        OnResetProfile();
                    },
                    
                    unClosedBox = true
                });
            }
            else
            {
                this.SendAnalyticsEvent("RightExistProgress");
                if (_comparator.CheckFbProfile(GameController.UserData, SocialHelper.Instance.GetSocialUserId()))
                {
                    this.SendAnalyticsEvent("RightSelectAccounts");
                    WindowManager.Open(
                    WindowId.SyncAccounts,
                    new SyncAccountData
                    {
                        cloudData = userDataContainer
                    });
                }
                else
                {
                    SelectGuestProgress(userDataContainer);
                }
            }
        }

        /// <summary>
        /// Clears the save and restarts the game so it starts again from empty data.
        /// </summary>
        private void OnResetProfile()
        {
            GameController.UserData.SafeClearSave();
            GameController.instance.RESTART();
        }

        /// <summary>
        /// An unclosable box whose two buttons keep local progress or load the cloud copy.
        /// </summary>
        private void SelectGuestProgress(UserDataContainer cloudData)
        {
            WindowManager.Open(
                WindowId.MessageBox,
                new MessageBoxWindowData
                {
                    needOKButton = true,
                    needOK2Button = true,
                    textOK = "SELECT_LOCAL_OR_FB_LOCALBUTTON",
                    textOK2 = "SELECT_LOCAL_OR_FB_SOCIALBUTTON",
                    headerKey = "SELECT_LOCAL_OR_FB_TITLE",
                    bodyKey = "SELECT_LOCAL_OR_FB_MESSAGE",
                    OnOKClick = () =>
                    {
                        this.SelectLocalProfile();
                    },
                    OnOK2Click = () =>
                    {
                        this.SelectFacebookProfile(cloudData);
                    },
                    unClosedBox = true
                }
            );
        }

        /// <summary>
        /// Keeping guest progress is done by logging out of the social account, not by uploading.
        /// </summary>
        private void SelectLocalProfile()
        {
            this.SendAnalyticsEvent("RightGuest");
            OnCloseRejectClick();
        }

        private void SelectFacebookProfile(Game.UserData.UserDataContainer container)
        {
            this.SendAnalyticsEvent("RightCloud");
            this.SelectCloudData(container);
        }

        private void ErrorSocialMobileAuth(string errorMessage)
        {
            _network.OnErrorSocialAuth -= this.ErrorSocialMobileAuth;
            _network.OnSuccessSocialAuth -= this.SuccessSocialMobileAuth;
        }
       
        /// <summary>
        /// The save version is raised before sending and rolled back in OnErrorSetData. Success
        /// sets COMPLETE_SYNC, which opens the periodic upload gate, and starts the heartbeat.
        /// </summary>
        private void SendUserData(UserDataContainer container)
        {
            _network.OnSuccessSetData += this.OnSuccessSetData;
            _network.OnErrorSetData += this.OnErrorSetData;
            container.generalData.UpSaveVersion();
            _network.SetProfile(container.GetUserDataJson(container));
        }

        /// <summary>
        /// The same upload as SendUserData, but its completion handlers also raise
        /// OnCompleteUpdateProfile for the start-up check.
        /// </summary>
        private void SendMobileAuthData(UserDataContainer container)
        {
            _network.OnSuccessSetData += this.OnSuccessSetMobileData;
            _network.OnErrorSetData += this.OnErrorSetAuthData;
            container.generalData.UpSaveVersion();
            _network.SetProfile(container.GetUserDataJson(container));
        }

        /// <summary>
        /// Undoes the version raise made before sending, so the next attempt reuses the same
        /// version step.
        /// </summary>
        private void OnErrorSetData(string errorMessage)
        {
            _network.OnSuccessSetData -= this.OnSuccessSetData;
            _network.OnErrorSetData -= this.OnErrorSetData;
            GameController.UserData.generalData.DowngradeSaveVersion();
        }

        private void OnSuccessSetData()
        {
            PlayerPrefs.SetInt(Constants.PrefNames.COMPLETE_SYNC, 1);
            _network.OnSuccessSetData -= this.OnSuccessSetData;
            _network.OnErrorSetData -= this.OnErrorSetData;
            _heartBeat.StartBeat();
        }

        /// <summary>
        /// Besides marking the sync complete, reports success to whoever waits on the start-up
        /// check.
        /// </summary>
        private void OnSuccessSetMobileData()
        {
            _network.OnSuccessSetData -= this.OnSuccessSetMobileData;
            PlayerPrefs.SetInt(Constants.PrefNames.COMPLETE_SYNC, 1);
            _network.OnErrorSetData -= this.OnErrorSetAuthData;
            OnCompleteUpdateProfile.SafeInvoke(true);
            _heartBeat.StartBeat();
        }

        private void OnErrorSetAuthData(string errorMessage)
        {
            _network.OnSuccessSetData -= this.OnSuccessSetMobileData;
            _network.OnErrorSetData -= this.OnErrorSetAuthData;
            GameController.UserData.generalData.DowngradeSaveVersion();
            OnCompleteUpdateProfile.SafeInvoke(false);
        }

        /// <summary>
        /// Adopts the cloud profile's version before uploading, so the version raise in
        /// SendUserData builds on the server's number rather than the local one.
        /// </summary>
        public void SelectLocalData(UserDataContainer cloudData)
        {
            this.SendAnalyticsEvent("ConfirmLocalProfile");
            GameController.UserData.generalData.fbUserId = SocialHelper.Instance.GetSocialUserId();
            GameController.UserData.generalData.userDataVersion = cloudData.generalData.userDataVersion;
            GameController.UserData.generalData.Invalidate();
            this.SendUserData(GameController.UserData);
            if (!GameController.UserData.socialData.isGetAward)
            {
                OnShowRewardWindow.SafeInvoke();
            }

            PlayerPrefs.SetInt(Constants.PrefNames.COMPLETE_BLOCK_SHEME, 1);
        }

        /// <summary>
        /// A rejected cloud version shows a box that logs out when closed. An equal or migratable
        /// version is migrated, loaded and marked synced, and the game restarts on it.
        /// </summary>
        public void SelectCloudData(UserDataContainer cloudData)
        {
            if (_comparator.IsRejectVersion(cloudData))
            {
                this.SendAnalyticsEvent("RejectConfirmProfile");
                WindowManager.Open(
                    WindowId.MessageBox,
                    new MessageBoxWindowData
                    {
                        OnCloseClick = this.OnCloseRejectClick,
                        needOKButton = true,
                        headerKey = "FIRST_LOGIN_REJECT_TITLE",
                        bodyKey = "FIRST_LOGIN_REJECT_MESSAGE",
                        unClosedBox = true
                    }
                );
            }
            else
            {
                if (_comparator.IsEqualsVersions(cloudData) || _comparator.IsMigrateVersion(cloudData))
                {
                    this.SendAnalyticsEvent("ConfirmCloudProfile");
                    cloudData.Migrate();
                    PlayerPrefs.SetInt(Constants.PrefNames.COMPLETE_SYNC, 1);
                    GameController.UserData.ReloadUserData(cloudData.GetUserDataJson(cloudData));

                    if (!cloudData.socialData.isGetAward)
                    {
                        // Sets CHECK_AWARD when the loaded cloud data has not received the social
                        // award.
                        PlayerPrefs.SetInt(Constants.PrefNames.CHECK_AWARD, 1);
                    }                    

                    PlayerPrefs.SetInt(Constants.PrefNames.COMPLETE_BLOCK_SHEME, 1);
                    GameController.instance.RESTART();
                }
            }
        }

        /// <summary>
        /// Logging out also triggers OnLogout here, which clears the sync flags.
        /// </summary>
        private void OnCloseRejectClick()
        {
            SocialHelper.Instance.LogOut();
        }

        public void TruncateProfile()
        {
            _network.Truncate();
        }
    }
}
