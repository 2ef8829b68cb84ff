/*
 * Shows one crafting slot's countdown and its skip and collect actions. Init binds a ProcessItem
 * and derives the remaining seconds from its end time. CheckTime then redraws the fill bar, timer
 * text and skip price, or switches to a completed state with a move-to-storage button once time
 * runs out. Update re-reads the remaining time only while isTimer is set. Skipping is paid with a
 * rewarded video or with resources, and collecting or skipping reports back through the callbacks
 * passed to Init.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class TierProgress : IScrollItem
    {
        /// <summary>
        /// Stays unset when Init receives null, because Init returns before assigning it.
        /// </summary>
        private ProcessItem process;
        /// <summary>
        /// True while a countdown is running. Update recomputes time only while it is set, and
        /// CheckTime clears it once the process completes.
        /// </summary>
        private bool isTimer;
        /// <summary>
        /// Seconds left until process.endTime, taken as a difference of Unix times; zero or below
        /// means the craft is finished.
        /// </summary>
        private float currentTime;

        private OneCustomResourceConfig resource;
        /// <summary>
        /// Called with this component after a successful move to storage, so the owner can refresh
        /// its data.
        /// </summary>
        private Action<TierProgress> getData;

        /// <summary>
        /// Price built from the current skip interval; its count is set to zero while the tutorial
        /// runs.
        /// </summary>
        private UseResource skipPrice;

        [SerializeField] private GameObject ProgressContainer;

        [SerializeField] private GameObject ProgressTimerContainer;

        [SerializeField] private GameObject moveToStorageButton;

        [SerializeField] private GameObject skipButton;

        [SerializeField] private Image progressIcon;

        [SerializeField] private GameObject priceContainer;
        [SerializeField] private GameObject videoContainer;
        
        [SerializeField] private GameObject _completeLabel;

        [SerializeField] private UIResource skipPriceLabel;

        [SerializeField] private UILocale timerLabel;

        [SerializeField] private Image fillImage;

        private Action pressToCraft;
        [SerializeField] private HorizontalInfoComponent infoComponent;
        
        /// <summary>
        /// Skip tier matched to the remaining seconds on the latest CheckTime. When it is null, the
        /// skip button only plays its sound.
        /// </summary>
        private SkipInterval interval;
        private Action noFreePlaces;
        private Action pressSkip;
        
        public ProcessItem ProcessItem
        {
            get { return process; }
        }

        /// <summary>
        /// item may be null for an empty slot; then only the three callbacks are stored and the
        /// progress container is hidden. Otherwise the slot starts in the running state with the
        /// storage button hidden, and CheckTime switches it straight to completed if endTime has
        /// already passed.
        /// </summary>
        public void Init(ProcessItem item, Action<TierProgress> getData, Action pressToCraft, Action pressSkip, int index, Action noFreePlaces)
        {
            InitParentRect();
            this.pressToCraft = pressToCraft;
            this.noFreePlaces = noFreePlaces;
            this.pressSkip = pressSkip;
            if (item == null)
            {
                ProgressContainer.SetActive(false);
                isTimer = false;
                return;
            }
            moveToStorageButton.SetActive(false);
            skipButton.SetActive(true);
            process = item;
            // Example: endTime 1000 and a current time of 940 give 60 seconds remaining.
            currentTime = process.endTime - GameController.CurrentUnixTime;
            resource = GameController.ConfigManager.InventoryConfig.GetResource(process.detailId, process.type);
            progressIcon.sprite = GameController.IconsManager.GetIcon(resource.GetIcon());
            this.getData = getData;
            infoComponent.gameObject.SetActive(true);
            CheckTime();
            infoComponent.InitComponent(resource, index, this);

            //Tutorial connect
            TutorTargetButton skipBtn = skipButton.AddComponent<TutorTargetButton>();
            // Tutorial target IDs are built from the process type, so a tutorial step can address
            // the skip and to-storage buttons of a slot with that type.
            skipBtn.ID = "TierProgress_Skip_" + item.type;
            skipBtn.elem = skipButton.GetComponent<RectTransform>();
            skipBtn.Init();

            TutorTargetButton toStorageBtn = moveToStorageButton.AddComponent<TutorTargetButton>();
            toStorageBtn.ID = "TierProgress_ToStorage_" + item.type;
            toStorageBtn.elem = moveToStorageButton.GetComponent<RectTransform>();
            toStorageBtn.Init();
        }

        /// <summary>
        /// The running branch makes the containers visible, updates the bar and timer, and
        /// refreshes the skip price on every call. The finished branch hides the timer, swaps the
        /// skip button for the storage button and stops Update polling.
        /// </summary>
        private void CheckTime()
        {
            if (currentTime > 0)
            {
                if (!ProgressContainer.activeSelf)
                {
                    ProgressContainer.SetActive(true);
                }

                if (!ProgressTimerContainer.activeSelf)
                {
                    ProgressTimerContainer.SetActive(true);
                }

                // The fill grows as time passes: with lenght 100 and 25 seconds left, 25/100 =
                // 0.25, so fillAmount is 0.75. The clamp keeps the ratio within 0..1 if the
                // remaining time exceeds the stored length.
                fillImage.fillAmount = 1 - Mathf.Clamp(currentTime/process.lenght, 0, 1);
                TimeConverter t = new TimeConverter((int) currentTime);
                timerLabel.SetParams(new object[] {t.Hours, t.Minutes, t.Seconds});
            
                // The interval is looked up by remaining whole seconds on each call, so the shown
                // price can change as the countdown crosses interval bounds.
                interval = GameController.ConfigManager.CraftPlaceConfig.GetSkipItem((int)currentTime);
                if (interval != null)
                {
                    skipPrice = new UseResource(interval.price);
                    // During the tutorial the skip price is zero, both on the label and in the
                    // affordability check and charge made in SkipButtonListener.
                    if (GameController.TutorialController.isTutorStarted)
                    {
                        skipPrice.count = 0;
                    }
                    skipPriceLabel.Init(skipPrice);
                    // Video replaces the price only when the interval allows it and the pool has a
                    // video. SkipButtonListener repeats the same check when pressed.
                    if (interval.useVideo && GameController.VideoController.CanUseFromPool())
                    {
                        videoContainer.SetActive(true);
                        priceContainer.SetActive(false);
                    }
                    else
                    {
                        videoContainer.SetActive(false);
                        priceContainer.SetActive(true);
                    }
                }
                isTimer = true;
                _completeLabel.SetActive(false);
            }
            else
            {
                // Reached on the first call where currentTime is zero or negative. Clearing
                // isTimer stops Update from polling.
                ProgressTimerContainer.SetActive(false);
                moveToStorageButton.SetActive(true);
                skipButton.SetActive(false);
                isTimer = false;
                _completeLabel.SetActive(true);
                fillImage.fillAmount = 1.0f;
            }
        }

        /// <summary>
        /// Each call recomputes the remaining time from the current Unix time instead of
        /// subtracting frame time.
        /// </summary>
        private void Update()
        {
            if (isTimer)
            {
                currentTime = process.endTime - GameController.CurrentUnixTime;
                CheckTime();
            }
        }

        public void PressToCraftListener()
        {
            if (pressToCraft != null)
            {
                pressToCraft();
            }
        }

        /// <summary>
        /// Moving needs free inventory space. Without space, the noFreePlaces callback runs and a
        /// no-space message box opens. getData is called only if MoveToInventory reports success.
        /// </summary>
        public void MoveToStorageButton()
        {
            if (GameController.Inventory.IsCanAddToInventory())
            {
                SoundsController.instance.PlaySound(SoundEvent.moveToStorage);
                if (GameController.CraftPlaceController.MoveToInventory(process) && getData != null)
                {
                    getData(this);
                }
            }
            else
            {
                noFreePlaces.SafeInvoke();
                WindowManager.WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData
                {
                    headerKey = "MessageBox_Header_NoPlaceInStorage",
                    bodyKey = "MessageBox_Body_NoPlaceInStorage"
                });
            }
        }

        /// <summary>
        /// With no interval, only the sound plays. The video path subscribes both outcome handlers
        /// and shows the video; each handler removes both subscriptions, so only one outcome is
        /// handled. Otherwise skipPrice is paid if affordable, or the mini bank opens for it.
        /// </summary>
        public void SkipButtonListener()
        {
            SoundsController.instance.PlaySound(SoundEvent.upgrade);
            if (interval != null)
            {
                if (interval.useVideo && GameController.VideoController.CanUseFromPool())
                {
                    GameController.VideoController.OnCompleteVideo += SkipCraftListener;
                    GameController.VideoController.OnSkippedVideo += OnSkipVideo;
                    GameController.VideoController.Show();
                }
                else if (GameController.ResourceController.CanUseResource(skipPrice))
                {
                    // The process is reset in user data first; SkipProgress and the analytics
                    // event run only if that reset succeeds.
                    bool resetResult = GameController.UserData.craftData.ResetProcessItem(process);
                    if (resetResult)
                    {
                        GameController.CraftPlaceController.SkipProgress(process, skipPrice, false);
                        GAHelper.Instance.DesignEvent("DetailCraftTimerSkip_id", process.detailId.ToString(), "Money", "DetailCraftWindow");
                        // currentTime is re-read after SkipProgress, so the next CheckTime draws
                        // the state after the skip.
                        currentTime = process.endTime - GameController.CurrentUnixTime;
                        fillImage.fillAmount = 1.0f;
                        pressSkip.SafeInvoke();
                    }
                }
                else
                {
                    GameController.utils.ShowMiniBank(skipPrice, "DetailCraftSkip", false);
                }
            }
        }

        /// <summary>
        /// Runs when the video ends without completing. It only unsubscribes, so the craft is not
        /// skipped.
        /// </summary>
        private void OnSkipVideo()
        {
            GameController.VideoController.OnCompleteVideo -= SkipCraftListener;
            GameController.VideoController.OnSkippedVideo -= OnSkipVideo;
        }

        /// <summary>
        /// Runs when the video completes. It unsubscribes both handlers first, so a later video
        /// does not reach this slot. It then skips with the interval's config price and true as the
        /// last argument, where the paid path passes skipPrice and false.
        /// </summary>
        private void SkipCraftListener()
        {
            fillImage.fillAmount = 1.0f;
            GameController.VideoController.OnCompleteVideo -= SkipCraftListener;
            GameController.VideoController.OnSkippedVideo -= OnSkipVideo;
            GameController.CraftPlaceController.SkipProgress(process, interval.price, true);
            GAHelper.Instance.DesignEvent("DetailCraftTimerSkip_id", process.detailId.ToString(), "Video", "DetailCraftWindow");
            currentTime = process.endTime - GameController.CurrentUnixTime;
            GAHelper.Instance.DesignEvent("WatchedVideo", "DetailSkipWindow");
            pressSkip.SafeInvoke();
        }

        public OneCustomResourceConfig Resource
        {
            get { return resource; }
        }
    }
}
