/*
 * Shows one quest's details and delegates nearly all content to the first BaseQuestContainer in
 * questContainers whose quest types include the quest's type. CreateWindow syncs the inner map pin
 * with the outer map, loads the quest from QuestWindowData and may play a complete or fail sound.
 * Each frame, Update refreshes the countdown timers. When the quest's state no longer matches the
 * cached currentState, it calls ChangeState, which updates the share button and rebuilds the
 * action buttons. All buttons are hidden first. Then, for each index the container reports, the
 * first QuestButton of the named type is shown and handed back to the container to set up.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Sounds;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.WindowData;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.Social;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    class QuestDetailsWindows : BaseWindow
    {
     

        [SerializeField] private List<QuestButton> buttons;
        [SerializeField] private QuestMap ExternalMap;
        [SerializeField] private QuestMap InnerMap;

        BaseQuest currentQuest;
        /// <summary>
        /// The state last applied to the UI; Update compares it with the quest's live state to
        /// detect changes.
        /// </summary>
        QuestState currentState;

        [SerializeField] private List<QuestTimeComponent> timeComponents;

        [SerializeField] private GameObject FacebookButton;
        [SerializeField] private List<GameObject> timerBlocks;
        [SerializeField] private List<GameObject> noTimerBlocks;

        [SerializeField] private List<BaseQuestContainer> questContainers;


        void DeinitAllButtons()
        {
            foreach (var button in buttons)
            {
                button.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the first button in the list with the given type, after showing it and clearing
        /// its Normal and Highlighted animator triggers. It returns null when no button matches,
        /// and that null is still passed to the container.
        /// </summary>
        QuestButton InitButton(QuestButtonType type)
        {
            foreach (var button in buttons)
            {
                if (button.Type == type)
                {
                    button.gameObject.SetActive(true);
                    button.GetComponent<Animator>().ResetTrigger("Normal");
                    button.GetComponent<Animator>().ResetTrigger("Highlighted");
                    return button;
                }
            }
            return null;
        }

        #region Overrides of BaseWindow

        public override void CreateWindow()
        {
            // The pin index is copied before SelectPin so the inner map highlights the same pin
            // chosen on the outer map.
            InnerMap.SelectPinIndex = ExternalMap.SelectPinIndex;
            InnerMap.SelectPin();

            var windowData = (QuestWindowData) WindowData;
            var cityName = windowData.CityName;
            LoadInfo(windowData.Quest, cityName);

            if (windowData.PlaySound)
            {
                if (windowData.Quest.state == QuestState.Complete)
                {
                    SoundsController.instance.PlaySound(SoundEvent.questComplete);
                }

                if (windowData.Quest.state == QuestState.Fail)
                {
                    SoundsController.instance.PlaySound(SoundEvent.questFail);
                }
            }
        }

        /// <summary>
        /// The timer and no-timer block sets are kept opposite to each other; SetActive is called
        /// only where the state differs. The container gets the same switch.
        /// </summary>
        void SwitchTimers(bool needTimer)
        {
            foreach (var gameObject in timerBlocks)
            {
                if (gameObject.activeSelf != needTimer)
                {
                    gameObject.SetActive(needTimer);
                }
            }
            foreach (var gameObject in noTimerBlocks)
            {
                if (gameObject.activeSelf != !needTimer)
                {
                    gameObject.SetActive(!needTimer);
                }
            }
            GetQuestContainer().SwitchTimers(needTimer);
        }

        /// <summary>
        /// Order matters here: currentQuest must be set before the container lookups, which read
        /// its Type, and ChangeState runs last so the buttons match the loaded state.
        /// </summary>
        public void LoadInfo(BaseQuest quest, string cityName)
        {
            currentQuest = quest;
            
            EnableTargetContainer();
            currentState = currentQuest.state;
            InitQuestAims();
            GetQuestContainer().LoadInfo(quest, cityName);

            ChangeState(currentState);
        }

        /// <summary>
        /// Every matching container is activated, but GetQuestContainer only ever uses the first
        /// match in list order.
        /// </summary>
        void EnableTargetContainer()
        {
            foreach (var questContainer in questContainers)
            {
                questContainer.gameObject.SetActive(questContainer.IsAvailableForType(currentQuest.Type));
            }
        }

        BaseQuestContainer GetQuestContainer()
        {
            foreach (var baseQuestContainer in questContainers)
            {
                if (baseQuestContainer.IsAvailableForType(currentQuest.Type))
                {
                    return baseQuestContainer;
                }
            }
            Debug.LogErrorFormat("Cannot find container for {0} questType", currentQuest.Type);
            return null;
        }

        /// <summary>
        /// Converts seconds left into a display where days fold into hours: 90000 seconds is 1 day
        /// and 1 hour, which gives 25:00:00. A negative end time means the state has no timer, and
        /// the no-timer blocks are shown instead.
        /// </summary>
        private void UpdateTime()
        {
            switch (currentQuest.state)
            {
                case QuestState.Waiting:
                {
                    if (currentQuest.endReadyTime >= 0)
                    {
                        TimeSpan span =
                            TimeSpan.FromSeconds(currentQuest.endReadyTime - GameController.CurrentUnixTime);
                        var hours = span.Hours + 24*span.Days;
                        var minutes = span.Minutes;
                        var seconds = span.Seconds;

                        foreach (var component in timeComponents)
                        {
                            component.SetTime(hours, minutes, seconds);
                        }
                        // A waiting quest whose ready time has passed closes the window, checked
                        // after the final tick has been drawn.
                        if (currentQuest.endReadyTime <= GameController.CurrentUnixTime)
                        {
                            Close();
                        }
                    }
                    SwitchTimers(currentQuest.endReadyTime >= 0);
                }
                    break;
                case QuestState.InProgress:
                {
                    if (currentQuest.endTime >= 0)
                    {
                        TimeSpan span = TimeSpan.FromSeconds(currentQuest.endTime - GameController.CurrentUnixTime);
                        var hours = span.Hours + 24*span.Days;
                        var minutes = span.Minutes;
                        var seconds = span.Seconds;

                        foreach (var component in timeComponents)
                        {
                            component.SetTime(hours, minutes, seconds);
                        }
                    }
                    SwitchTimers(currentQuest.endTime >= 0);
                }
                    break;
                case QuestState.Fail:
                {
                    // A failed quest shows zeros on every time component.
                    foreach (var component in timeComponents)
                    {
                        component.SetTime(0, 0, 0);
                    }
                }
                    break;
            }
        }

        public void ShowVideo()
        {
            GameController.AdvertisementController.UnityAdsShowAd("rewardedVideo");
        }
        /// <summary>
        /// Called from LoadInfo and from Update whenever the quest's state changes, so the buttons
        /// are rebuilt from scratch each time and never patched.
        /// </summary>
        public void ChangeState(QuestState state)
        {
            currentState = state;
            CheckFacebookButton(currentState);
            GetQuestContainer().ChangeState(state);

            DeinitAllButtons();
            for (int i = 0; i < GetQuestContainer().GetButtonCount(); i++)
            {
                var type = GetQuestContainer().GetButtonType(i);
                var button = InitButton(type);
                GetQuestContainer().InitButton(button, i);
            }
           
        }

        void SetCompleteState(bool isSucces)
        {
            foreach (var gameObject in timerBlocks)
            {
                if (gameObject.activeSelf)
                {
                    gameObject.SetActive(false);
                }
            }
            foreach (var gameObject in noTimerBlocks)
            {
                if (gameObject.activeSelf)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The share button is visible only when the social helper reports a login and the quest is
        /// complete; every other case hides it.
        /// </summary>
        void CheckFacebookButton(QuestState state)
        {
            if (SocialHelper.Instance.IsLoggedIn())
            {
                switch (state)
                {
                    case QuestState.Complete:
                        FacebookButton.SetActive(true);
                        break;
                    default:
                        FacebookButton.SetActive(false);
                        break;
                }
            }
            else
            {
                FacebookButton.SetActive(false);
            }
        }

        #region updaters

        public void InitQuestAims()
        {
            GetQuestContainer().InitQuestAims(currentQuest);
        }


        /// <summary>
        /// Polls the quest every frame, because state changes are detected here rather than through
        /// an event.
        /// </summary>
        void Update()
        {
            UpdateTime();
            if (currentState != currentQuest.state)
            {
                ChangeState(currentQuest.state);
            }
        }

        void RefreshWindow()
        {
            InitQuestAims();
        }

        #endregion
        #endregion
        #region Listeners
        /// <summary>
        /// The share failure callback opens a message box with sharing-login texts; a successful
        /// share shows nothing.
        /// </summary>
        public void FacebookButtonListener()
        {
            if (SocialHelper.Instance.IsLoggedIn())
            {
                SocialHelper.Instance.ShareLink(currentQuest.GetQuestShareLink(),
                    Locale.Instance.GetLocale(currentQuest.GetQuestShareLinkTitle()), Locale.Instance.GetLocale(currentQuest.GetQuestShareDescription()), currentQuest.GetQuestShareImageLink(),
                    result =>
                    {
                        if (!result)
                        {
                            WindowManager.WindowManager.Open(WindowId.MessageBox,
                                new MessageBoxWindowData()
                                {
                                    headerKey = "MessageBox_Header_FBSharingLogin",
                                    bodyKey = "MessageBox_Body_FBSharingLogin"
                                }
                                , true, false);
                        }
                    });
            }
        }

        public override void BackButtonProcesseor()
        {
            Close();
        }

        #endregion
    }
}
