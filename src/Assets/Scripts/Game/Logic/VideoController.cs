/*
 * Limits rewarded video views in rounds taken from the video resource config. Each round allows a
 * set number of views. Reaching that number stores a cooldown end time in EnergyVideoData and
 * moves to the next round, wrapping after the last one. A per-frame check clears the lock and the
 * view count once that time passes. Show subscribes to the ad finish and skip events, and
 * whichever fires first removes both handlers.
 */
using System;
using Assets.Scripts.Game.UserData;

namespace Assets.Scripts.Game.Logic
{
    public class VideoController
    {
        private Configs.Resource.VideoResource videoResource;

        private readonly EnergyVideoData _data;

        public VideoController()
        {
            _data = GameController.UserData.energyVideoData;

            videoResource = GameController.ConfigManager.ResourceConfig.videoResource;

            GameController.instance.UpdateAction += OnUpdateAction;
        }

        public event Action OnCompleteVideo;
        public event Action OnSkippedVideo;
        public event Action OnCompleteReadyInterval;

        public EnergyVideoData Data
        {
            get { return _data; }
        }

        /// <summary>
        /// The saved round index stays inside the list because ApplyNextInterval wraps it.
        /// </summary>
        private VideoInterval GetCurrentInterval()
        {
            return videoResource.intervals[_data.currentInterval];
        }

        /// <summary>
        /// An endLockInterval of -1 means no cooldown. Because the lock is cleared at the same
        /// moment, OnCompleteReadyInterval fires once per cooldown.
        /// </summary>
        private void OnUpdateAction()
        {
            if (_data.endLockInterval != -1 &&
                GameController.CurrentUnixTime >= _data.endLockInterval)
            {
                _data.endLockInterval = -1;
                _data.countViews = 0;
                _data.Invalidate();
                OnCompleteReadyInterval.SafeInvoke();
            }
        }

        /// <summary>
        /// True when no cooldown is running, the view count is within the round's limit and an ad
        /// is ready.
        /// </summary>
        public bool CanUseFromPool()
        {
            VideoInterval currentInterval = GetCurrentInterval();

            if ((_data.endLockInterval == -1) && _data.countViews <= currentInterval.count && IsHaveVideo())
            {
                return true;
            }

            return false;
        }

        public bool CanUseFromPoolWithoutNetworkCheck()
        {
            VideoInterval currentInterval = GetCurrentInterval();

            if ((_data.endLockInterval == -1) && _data.countViews <= currentInterval.count)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false during the tutorial; otherwise asks whether the rewarded video placement
        /// is ready.
        /// </summary>
        public bool IsHaveVideo()
        {
            if (GameController.TutorialController.isTutorStarted)
            {
                return false;
            }

            return GameController.AdvertisementController.IsUnityAdsReady("rewardedVideo");
        }

        public void Show()
        {

            _ShowVideo();
        }

        void _ShowVideo()
        {
            GameController.AdvertisementController.OnSkippedUnityAds += OnSkippedUnityAds;
            GameController.AdvertisementController.OnFinishedUnityAds += OnFinishedUnityAds;

            GameController.AdvertisementController.UnityAdsShowAd("rewardedVideo");
        }

        private void OnFinishedUnityAds()
        {
            GameController.AdvertisementController.OnSkippedUnityAds -= OnSkippedUnityAds;
            GameController.AdvertisementController.OnFinishedUnityAds -= OnFinishedUnityAds;

            CheckCurrentInterval();

            OnCompleteVideo.SafeInvoke();
        }

        /// <summary>
        /// Example: in a round with count 3 and cooldown 600, the third view sets the lock to the
        /// current time plus 600 and advances the round; the count stays 3 until the lock ends.
        /// </summary>
        private void CheckCurrentInterval()
        {
            _data.countViews++;

            VideoInterval currentInterval = GetCurrentInterval();

            if (_data.countViews >= currentInterval.count)
            {
                _data.endLockInterval = GameController.CurrentUnixTime + currentInterval.cooldown;
                ApplyNextInterval();
            }

            _data.Invalidate();
        }

        /// <summary>
        /// With 2 rounds the index goes 0, 1, 0.
        /// </summary>
        private void ApplyNextInterval()
        {
            _data.currentInterval++;
            if (_data.currentInterval >= videoResource.intervals.Count)
            {
                _data.currentInterval = 0;
            }
        }

        /// <summary>
        /// A skip counts no view.
        /// </summary>
        private void OnSkippedUnityAds()
        {
            GameController.AdvertisementController.OnSkippedUnityAds -= OnSkippedUnityAds;
            GameController.AdvertisementController.OnFinishedUnityAds -= OnFinishedUnityAds;

            OnSkippedVideo.SafeInvoke();
        }
    }
}
