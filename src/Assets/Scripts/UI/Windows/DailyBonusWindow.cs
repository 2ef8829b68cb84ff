/*
 * Shows a scratch-card daily bonus for the day given in the window data, using one of three
 * layouts: day 1, day 7, or a middle day with preview cards for its neighbours. Once the window
 * has finished opening, each pointer release scratches one stage of the current card and plays a
 * short squash animation. The get button applies all remaining stages at once, and only that path
 * goes on to apply the bonus through the daily bonus controller. After that, the window freezes:
 * the timer button replaces the get button, Update counts down to the next bonus, and the window
 * closes itself a few seconds later. isGetRewardButton is shared by both paths, so the reward flow
 * starts at most once per CreateWindow.
 */
namespace Assets.Scripts.UI.Windows
{
    using Assets.Scripts.Game.Configs;
    using Assets.Scripts.Game.Locale;
    using Assets.Scripts.Game.Logic;
    using Assets.Scripts.UI.Components;
    using Assets.Scripts.UI.WindowManager;

    using DG.Tweening;

    using System;

    using UnityEngine;

    public class DailyBonusWindow : BaseWindow
    {
        [SerializeField] private DailyBonusCard firstCard;
        [SerializeField] private DailyBonusCard lastCard;
        [SerializeField] private DailyBonusCard mainCard;
        [SerializeField] private DailyBonusCard leftCard;
        [SerializeField] private DailyBonusCard rightCard;
        [SerializeField] private GameObject firstDay;
        [SerializeField] private GameObject otherDays;
        [SerializeField] private GameObject lastDay;
        [SerializeField] private UILocale nextTimeLabel;
        [SerializeField] private GameObject getButton;
        [SerializeField] private GameObject timerButton;
        [SerializeField] private GameObject greenShining;


        /// <summary>
        /// Seconds the frozen window stays open before Update closes it; with 1 and a current time
        /// of 1000, freezTime becomes 1001.
        /// </summary>
        [SerializeField] private int freezTimeOffset = 1;

        /// <summary>
        /// Unix time of the next available bonus, set by FreezWindow; isTimerStart gates the
        /// countdown in Update.
        /// </summary>
        private int nextTime;
        private bool isTimerStart;
        private int freezTime;

        [Tooltip("Изинг для скейла плашки")]
        [SerializeField] private Ease platEase;

        [Tooltip("До какого значения скейлим")]
        [Range(0,1)]
        [SerializeField] private float downScale = 0.98f;
        [Tooltip("Время анимации")]
        [Range(0, 1)]
        [SerializeField] private float scaleTime = 0.2f;

        private DailyBonusWindowData windowData;

        /// <summary>
        /// Reset in CreateWindow and set by GetAward; once set, further GetAward calls and tap
        /// scratches do nothing.
        /// </summary>
        private bool isGetRewardButton;

        private void Start()
        {
            base.Start();
            // The handler filters by WindowId because it receives every window's open-end event;
            // OnDestroy removes it.
            WindowManager.Instance.OpenWindowEnd += this.OnOpenWindowEnd;
        }

        private void OnOpenWindowEnd(WindowId winId)
        {
            if (winId == this.WindowId)
            {
                // Tap scratching is enabled only after the open transition ends, so taps during
                // the animation don't scratch; Destroy removes this handler.
                GameController.InputController.upPointer += OnScretchAnimation;
            }
            
        }

        public override void CreateWindow()
        {
            // Restores the pre-reward state so a reused window starts with the get button visible
            // and no timer.
            this.isGetRewardButton = false;
            this.getButton.SetActive(true);
            this.timerButton.SetActive(false);
            this.greenShining.SetActive(true);

            this.windowData = (DailyBonusWindowData)this.WindowData;
            this.CloseOnMissClick = false;
            // Card choice must agree with GetCurrentCard. For Day 4, the middle layout shows main
            // card 4 with content, plus cards 3 and 5 with null content as previews.
            if (this.windowData.Day == 1)
            {
                this.firstDay.SetActive(true);
                this.firstCard.SetBonusContent(1, this.windowData.Content.content);
                this.otherDays.SetActive(false);
                this.lastDay.SetActive(false);
            } else if (this.windowData.Day == 7)
            {
                this.lastDay.SetActive(true);
                this.lastCard.SetBonusContent(7, this.windowData.Content.content);
                this.otherDays.SetActive(false);
                this.firstDay.SetActive(false);
            }
            else
            {
                this.otherDays.SetActive(true);
                this.mainCard.SetBonusContent(this.windowData.Day, this.windowData.Content.content);
                this.leftCard.SetBonusContent(this.windowData.Day - 1, null);
                this.rightCard.SetBonusContent(this.windowData.Day + 1, null);
                this.firstDay.SetActive(false);
                this.lastDay.SetActive(false);
            }

            base.CreateWindow();
        }

        private void OnEnable()
        {
            // Fires each transition animator's trigger on enable, and OnDisable resets them so a
            // trigger left unconsumed isn't still pending on the next enable.
            if (this.UseWindowTransition && this.OpenTransition.BlockTransition.AnimatorItems != null)
            {
                for (int i = 0; i < this.OpenTransition.BlockTransition.AnimatorItems.Count; i++)
                {
                    this.OpenTransition.BlockTransition.AnimatorItems[i].Animator
                    .SetTrigger(this.OpenTransition.BlockTransition.AnimatorItems[i].Animation);
                }
            }
        }

        private void OnDisable()
        {
            if (this.UseWindowTransition && this.OpenTransition.BlockTransition.AnimatorItems != null)
            {
                for (int i = 0; i < this.OpenTransition.BlockTransition.AnimatorItems.Count; i++)
                {
                    this.OpenTransition.BlockTransition.AnimatorItems[i].Animator
                    .ResetTrigger(this.OpenTransition.BlockTransition.AnimatorItems[i].Animation);
                }
            }
        }

        private void Update()
        {
            if (this.isTimerStart)
            {
                // Turns the remaining seconds into hours, minutes and seconds; 3725 seconds left
                // shows 1, 2, 5.
                var time = TimeSpan.FromSeconds(Mathf.Abs(this.nextTime -GameController.CurrentUnixTime));
                this.nextTimeLabel.SetParams(time.Hours, time.Minutes, time.Seconds);
                // Clears the flag before Close so the countdown stops running.
                if (this.freezTime <= GameController.CurrentUnixTime)
                {
                    this.isTimerStart = false;
                    this.Close();
                }
            }
        }

        public void GetAward()
        {
            if(isGetRewardButton)
            {
                return;
            }
            isGetRewardButton = true;

            // Subscribing before ApplyAllStages means the completion callback is caught even if it
            // fires during that call.
            this.GetCurrentCard().ScratchController.OnCompleteStages += OnCompleteScratch;
            this.GetCurrentCard().ScratchController.ApplyAllStages();
        }

        private void GetRewardListener()
        {
            // When ApplyBonus returns false, a message box opens whose OK and close callbacks both
            // call FreezWindow, so the window freezes whether or not the bonus was applied.
            var canApply = GameController.DailyBonusController.ApplyBonus();
            if (!canApply)
            {
                const int id = 13;

                var data = new MessageBoxWindowData();

                data.headerKey = "Daily Bonus";
                data.bodyKey = "No enough place for daoly bonus";
                data.needOKButton = true;
                data.needMoneyButton = false;
                data.OnOKClick = FreezWindow;
                data.OnCloseClick = FreezWindow;

                WindowManager.Open((WindowId)id, data);
            } else
            {
                FreezWindow();
            }
        }

        private void OnCompleteScratch()
        {
            // Unsubscribing keeps a later completion of the same card from applying the bonus
            // again.
            this.GetCurrentCard().ScratchController.OnCompleteStages -= OnCompleteScratch;
            this.GetRewardListener();
        }

        private void OnScretchAnimation()
        {
            if (isGetRewardButton)
            {
                return;
            }
            DailyBonusCard card = this.GetCurrentCard();
            // Scratches and squashes only while the scratch controller still accepts an action.
            if (card.ScratchController.CanApplyAction())
            {
                var rect = card.GetComponent<RectTransform>();
                card.ScratchController.ApplyStage();
                this.ScaleCard(rect);
            }
        }

        /// <summary>
        /// Mirrors the day-to-card mapping in CreateWindow; if the two differ, taps and the reward
        /// act on a hidden card.
        /// </summary>
        private DailyBonusCard GetCurrentCard()
        {
            if (this.windowData.Day == 7)
            {
                return lastCard;
            }

            if (this.windowData.Day == 1)
                return firstCard;

            return mainCard;
        }

        private void ScaleCard(RectTransform rect)
        {
            // The down and back halves each take half of scaleTime, so 0.2 gives 0.1 s each; only
            // the down half uses platEase.
            rect.DOScale(new Vector3(this.downScale, this.downScale, this.downScale), this.scaleTime/2).SetEase(this.platEase).OnComplete(() =>
            {
                rect.DOScale(new Vector3(1, 1, 1), this.scaleTime / 2);
            });
        }

        private void FreezWindow()
        {
            // With an offset of 1, a bonusPeriod of 86400 and a current time of 1000, the window
            // closes at 1001 and the countdown targets 87400.
            this.freezTime = GameController.CurrentUnixTime + this.freezTimeOffset;
            this.nextTime = GameController.ConfigManager.DailyBonusConfig.bonusPeriod + GameController.CurrentUnixTime;
            this.isTimerStart = true;
            this.getButton.SetActive(false);
            this.timerButton.SetActive(true);
            this.greenShining.SetActive(false);
        }

        public override void Destroy()
        {
            GameController.InputController.upPointer -= OnScretchAnimation;
            base.Destroy();
        }

        private void OnDestroy()
        {
            // Guards against the manager instance being gone when this object is destroyed.
            if(WindowManager.Instance != null)
            {
                WindowManager.Instance.OpenWindowEnd -= OnOpenWindowEnd;
            }
        }
    }

    public class DailyBonusWindowData : BaseWindowData
    {
        /// <summary>
        /// Days 1 and 7 get their own layouts; any other value uses the middle layout.
        /// </summary>
        public int Day;
        public OneDailyBonus Content;
    }
}
