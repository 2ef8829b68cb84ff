using System;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Assets.Scripts.Ads
{
    public class AdvertisementController : MonoBehaviour
    {
        #region Events

        public event Action OnFinishedUnityAds;
        public event Action OnSkippedUnityAds;

        #endregion

        #region Fields

        private bool isInitialized;
        private ShowResult? shownResult;

        #endregion

        #region Unity

        private void Start()
        {
            InitUnityAds();
        }

        // the game gets the ad's result once the ad has closed and the game runs again: on a later frame
        private void Update()
        {
            if (shownResult == null)
                return;
            ShowResult result = shownResult.Value;
            shownResult = null;
            RaiseResult(result);
        }

        #endregion

        #region Public

        public bool IsUnityAdsReady(string placement)
        {
            InitUnityAds();
            return Advertisement.IsReady(placement);
        }

        public void UnityAdsShowAd(string placement)
        {
            InitUnityAds();
            if (!Advertisement.IsReady(placement))
            {
                Debug.LogWarning("Unity ads: no video ready for " + placement);
                OnSkippedUnityAds.SafeInvoke();
                return;
            }

            Advertisement.Show(placement, new ShowOptions { resultCallback = HandleShowResult });
        }

        #endregion

        #region Private

        private void InitUnityAds()
        {
            if (isInitialized || GameController.ConfigManager == null)
                return;

            AdvertisementConfig config = GameController.ConfigManager.AdvertisementConfig;
            if (config == null)
                return;

#if UNITY_IOS
            string gameId = config.UnityAdsIosGameId;
#else
            string gameId = config.UnityAdsAndroidGameId;
#endif
            Advertisement.Initialize(gameId, config.isTestMode);
            isInitialized = true;
        }

        private void HandleShowResult(ShowResult result)
        {
            shownResult = result;
        }

        private void RaiseResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    OnFinishedUnityAds.SafeInvoke();
                    break;
                case ShowResult.Skipped:
                    OnSkippedUnityAds.SafeInvoke();
                    break;
                case ShowResult.Failed:
                    Debug.LogWarning("Unity ads: the video failed to be shown");
                    OnSkippedUnityAds.SafeInvoke();
                    break;
            }
        }

        #endregion
    }
}
