/*
 * A single action button in the quest details window, identified by its inspector type. Init sets
 * which parts are shown: the title when a token is given, the price when a resource is given, and
 * the timer when needTime is set. SetCallback stores the index that is passed back to the
 * container's callback on click. Update redraws the countdown from targetTime each frame.
 */
using System;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.UI.Windows.WindowData;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.Game.UserData;

namespace Assets.Scripts.UI.Windows.Quests
{
    class QuestButton : MonoBehaviour
    {
        [SerializeField] private QuestButtonType type;
        [SerializeField] private UILocale text;

        [SerializeField] private UniversalResourceDrawer money;
        [SerializeField] private UILocale moneyText;
     

        [SerializeField] private UILocale timer;

        [SerializeField] private GameObject textContainer;
        [SerializeField] private GameObject moneyContainer;
        [SerializeField] private GameObject timerContainer;

        [SerializeField] private GameObject videoIcon;
        [SerializeField] private GameObject videoBackIcon;
        /// <summary>
        /// Unix time the countdown runs to; it is only set by Init when needTime is true, and 0 or
        /// less stops the per-frame update.
        /// </summary>
        private int targetTime;

        private Action<int> onButtonCallback;
        /// <summary>
        /// Index of this button among the container's buttons, returned through the callback so one
        /// handler can serve several buttons.
        /// </summary>
        private int num;
        public QuestButtonType Type
        {
            get { return type; }
        }

        public void OnButtonClick()
        {
            onButtonCallback.SafeInvoke(num);
        }

        void Update()
        {
            if (targetTime > 0)
            {
                // Days fold into the hours field: 3700 seconds left gives 1:01:40, and 2 days
                // gives 48:00:00.
                TimeSpan span = TimeSpan.FromSeconds(targetTime - GameController.CurrentUnixTime);
                var hours = span.Hours + 24 * span.Days;
                var minutes = span.Minutes;
                var seconds = span.Seconds;
                timer.SetParams(hours, minutes, seconds);
            }
        }

        public void ShowVideoButton()
        {
            videoIcon.SetActive(true);
        }

        public void ShowVideoBack()
        {
            if (videoBackIcon != null)
            {
                videoBackIcon.SetActive(true);
            }
        }


        /// <summary>
        /// The video icons are hidden first so a reused button does not keep icons set for a
        /// previous state; the container shows them again afterwards through ShowVideoButton or
        /// ShowVideoBack.
        /// </summary>
        public void Init(string titleToken, UseResource moneyCount, int targetTime, bool needTime)
        {
            if (videoBackIcon != null)
            {
                videoBackIcon.SetActive(false);
            }
            videoIcon.SetActive(false);

            if (string.IsNullOrEmpty(titleToken))
            {
                textContainer.SetActive(false);
            }
            else
            {
                textContainer.SetActive(true);
                text.SetNewToken(titleToken);
            }


            if (moneyCount == null)
            {
                moneyContainer.SetActive(false);
            }
            else
            {
                moneyContainer.SetActive(true);
                money.Draw(moneyCount);
            }

            if (!needTime)
            {
                timerContainer.SetActive(false);
            }
            else
            {
                timerContainer.SetActive(true);
                this.targetTime = targetTime;
            }
        }

        public void SetCallback(Action<int> onButtonCallback, int num)
        {
            this.onButtonCallback = onButtonCallback;
            this.num = num;
        }

        public void SetMoneyCustomText(string text)
        {
            moneyText.SetParams(text);
        }

        public void SetTitleCustomText(string token, params object[] parameters)
        {
            text.SetNewToken(token);
            // The token is set before its parameters, so the parameters apply to the new text.
            text.SetParams(parameters);
        }

        public void ForceGrayscaleMoney()
        {
            money.ForceGrayscale();
        }

        public void ForceRedCheck()
        {
            money.ForceRedCheck();
        }
        public void ForceDisableRedCheck()
        {
            money.ForceDisableRedCheck();
        }


    }
}
