/*
 * Shows the player's progress through the car collection as a fill bar, an "n of total" label and
 * a prompt. The prompt either says how many more cars the next award needs or shows a reward
 * button. Init must run first: it caches the step list and counts the cars not hidden from the
 * collection, and then InitAward reads the open-car count and picks the view from the config award
 * for that count. Claiming opens a window that calls back GetReward or GetVideoReward. Each of
 * these grants the resource, marks the award as claimed, raises OnGetRewardFromWindow and redraws
 * with animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs.Collections;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Windows.WindowData;
using static Constants.GameAnalytics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Collection
{
    using WindowManager = Assets.Scripts.UI.WindowManager.WindowManager;

    public class ProgressCollection : MonoBehaviour
    {
        [SerializeField]
        private Image filledImage;

        [SerializeField]
        private UILocale ProgressLabel;

        [SerializeField]
        private UILocale collectMoreLabel;

        private List<int> stepsList;

        /// <summary>
        /// This is the denominator of the progress label, and only cars without the
        /// hideInCollection flag count toward it.
        /// </summary>
        private int allCarCount;

        private Game.Configs.CollectionsConfig config;
        private int currentCarCount;
        public event Action OnGetRewardFromWindow;
        
        [SerializeField] private GameObject baloon;
        [SerializeField] private GameObject getRewardButton;
        [SerializeField] private GameObject infoIcon;
        [SerializeField] private GameObject progressContainer;
        /// <summary>
        /// Holds the open-car count from the last InitAward. The reward methods look up the award
        /// with this value, so they grant the award that was on screen.
        /// </summary>
        private int countOpenCars;

        private void Awake()
        {
            config = GameController.ConfigManager.CollectionsConfig;
        }

        private void Start()
        {
            baloon.SetActive(false);
        }

        public void Init()
        {
            stepsList = GameController.ConfigManager.CollectionsConfig.GetNumberedList();
            allCarCount = GameController.ConfigManager.CarCraftConfig.cars.Count(c => !c.hideInCollection);
            
            InitAward();
        }

        private void OnReinitButtonController(int count, int target)
        {
            FillCollectLabel(target - count);
        }

        /// <summary>
        /// A positive remainder keeps the progress view with a "collect more" count, and zero or
        /// less shows the reward button in its place. For example, target 10 with 7 open cars shows
        /// 3 more, while 10 or 12 open cars show the button.
        /// </summary>
        private void FillCollectLabel(int moreCars)
        {
            collectMoreLabel.gameObject.SetActive(true);
            if (moreCars > 0) FillModeCars(moreCars);
            else FillGetReward();
        }

        private void FillGetReward()
        {
            collectMoreLabel.SetNewToken("GET_COLLECT_REWARD");
            collectMoreLabel.gameObject.SetActive(false);
            
            getRewardButton.SetActive(true);
            infoIcon.SetActive(false);
            progressContainer.SetActive(false);
        }
            
        private void FillModeCars(int moreCars)
        {
            collectMoreLabel.SetNewToken("COLLECT_MORE_CARS");
            collectMoreLabel.SetParams(moreCars);
            collectMoreLabel.gameObject.SetActive(true);
            
            getRewardButton.SetActive(false);
            infoIcon.SetActive(true);
            progressContainer.SetActive(true);
        }
        
        /// <summary>
        /// A null award from config.GetAward is treated as every award collected: the reward button
        /// is hidden and the final message is shown.
        /// </summary>
        public void InitAward(bool isAnimation = false)
        {
            countOpenCars = GameController.UserData.collections.OpenCarCount();
            if (isAnimation)
            {
                currentCarCount = countOpenCars;
            }
            FillProgress(countOpenCars, isAnimation);
            var awardItem = config.GetAward(countOpenCars);
            SetProgressLabel(countOpenCars, isAnimation);

            if (awardItem != null)
            {
                FillCollectLabel(awardItem.target - countOpenCars);
            }
            else
            {
                getRewardButton.SetActive(false);
                collectMoreLabel.SetNewToken("ALL_CARS_COLLECTED");
                collectMoreLabel.gameObject.SetActive(true);
                progressContainer.SetActive(true);
            }
        }
        
        /// <summary>
        /// The fill fraction comes from the config fill item that covers count, not from count
        /// divided by allCarCount. With isAnimate set, the bar tweens to the value over 0.3 seconds
        /// instead of jumping.
        /// </summary>
        private void FillProgress(int count, bool isAnimate = false)
        {
            var progressItem = config.GetFillItem(count);
            float value = progressItem.GetFillValue(count);

            if (!isAnimate)
            {
                filledImage.fillAmount = value;
            }
            else
            {
                filledImage.DOFillAmount(value, 0.3f);
            }
        }

        private void SetProgressLabel(int toCount, bool isAnimate = false)
        {
            if (!isAnimate)
            {
                ProgressLabel.SetParams(toCount, allCarCount);
            }
            else
            {
                // Tweens the shown number from currentCarCount to toCount over two seconds. Each
                // step writes the value only into the label and leaves currentCarCount unchanged.
                DOTween.To(() => currentCarCount, e =>
                {
                    ProgressLabel.SetParams(e, allCarCount);
                }, toCount, 2f);
            }
        }
        
        /// <summary>
        /// The balloon closes on the next click reported through InputController.OnClickUIItems.
        /// CloseBalloon removes its own handler, so it fires once.
        /// </summary>
        public void OpenBallon()
        {
            baloon.SetActive(true);
            GameController.InputController.OnClickUIItems += CloseBalloon;
        }

        private void CloseBalloon()
        {
            GameController.InputController.OnClickUIItems -= CloseBalloon;
            baloon.SetActive(false);
        }
        
        public void GetRewardListener()
        {
            var progressItem = config.GetFillItem(countOpenCars);
            float value = progressItem.GetFillValue(countOpenCars);
            // The window receives both claim paths as callbacks, along with the count, fill and
            // total that it displays.
            WindowManager.Open(UI.WindowManager.WindowId.NewCarWindow, new NewCarData(){count = countOpenCars, fill = value, maxCount = allCarCount,
                award = config.GetAward(countOpenCars), GetVideoReward = GetVideoReward, GetReward = GetReward});
        }

        private void GetReward()
        {
            var package = config.GetAward(countOpenCars);
            // Only the first entry in the package's awards list is granted.
            var award = new UseResource() {type = package.awards[0].typeResource, count = package.awards[0].count};
            GameController.ResourceController.AddResource(award);
            GameController.UserData.collections.GetAward(package.id);
            
            // The last argument separates plain claims ("simple") from video claims ("video") in
            // analytics.
            GAHelper.Instance.DesignEvent(GAEvents.Collectionreward_get, package.id.ToString(), "simple");
            
            OnGetRewardFromWindow.SafeInvoke();
            InitAward(true);
        }

        private void GetVideoReward()
        {
            // When no video is available, the claim falls back to the plain reward.
            if (GameController.VideoController.CanUseFromPool())
            {
                GameController.VideoController.OnCompleteVideo += GetVideoRewardListener;
                GameController.VideoController.OnSkippedVideo += SkipVideoListener;
                GameController.VideoController.Show();
            }
            else
            {
                Debug.LogError("Not video");
                GetReward();
            }
        }

        /// <summary>
        /// A skipped video still grants the plain, unmultiplied reward. Both handlers are removed
        /// on either outcome, so a later video cannot trigger this claim again.
        /// </summary>
        private void SkipVideoListener()
        {
            GameController.VideoController.OnCompleteVideo -= GetVideoRewardListener;
            GameController.VideoController.OnSkippedVideo -= SkipVideoListener;
            GetReward();
        }
        
        private void GetVideoRewardListener()
        {
            GameController.VideoController.OnCompleteVideo -= GetVideoRewardListener;
            GameController.VideoController.OnSkippedVideo -= SkipVideoListener;
            
            var package = config.GetAward(countOpenCars);
            // The video reward multiplies the count and rounds up, for example 15 × 1.5 = 22.5
            // gives 23.
            var award = new UseResource() {type = package.awards[0].typeResource, count = Mathf.CeilToInt(package.awards[0].count * config.videoMultiplier) };
            GameController.ResourceController.AddResource(award);
            GameController.UserData.collections.GetAward(package.id);

            GAHelper.Instance.DesignEvent(GAEvents.Collectionreward_get, package.id.ToString(), "video");
            
            OnGetRewardFromWindow.SafeInvoke();
            InitAward(true);
        }
    }
}
