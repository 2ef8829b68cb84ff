/*
 * Drives a race quest's details panel by choosing one of several child race panels from the quest
 * state and whether a car was deployed, showing only that child and letting it fill data, define
 * buttons and handle presses. LoadInfo resolves and caches the active child, then activates it and
 * fills it, while ChangeState reruns LoadInfo only when the state actually changes. Button setup
 * and presses branch on the stored state: a waiting quest gets a timed button that accepts the
 * quest, other states defer to the child, and the panel closes when the child reports success.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Components;
using static Assets.Scripts.Game.Logic.GameController;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.PusnNotification;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Windows.Quests.Races;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.Quests
{
    internal class RaceQuestContainer : BaseQuestContainer
    {
        /// <summary>
        /// Indexed by position: 0 waiting, 1 in progress before a car is deployed, 2 in progress
        /// after deployment, 3 locked progress, 4 complete, so the list needs at least five
        /// entries.
        /// </summary>
        [SerializeField]
        private List<BaseRaceContainer> raceContainers; 

        [SerializeField] 
        private string waitingToken;

        private QuestState currentQuestState;
        private SimpleRaceQuest currentQuest;
        /// <summary>
        /// Set only by LoadInfo; OnProgress uses this cached child rather than resolving it again.
        /// </summary>
        private BaseRaceContainer currentContainer;

        /// <summary>
        /// One instance is kept for the panel's lifetime and handed to every child OnProgress call.
        /// </summary>
        private WorkshopButton _workshopButton = new WorkshopButton();

        /// <summary>
        /// Example: an InProgress quest whose wasCarDeployed is true resolves to raceContainers[2].
        /// Any state outside the four handled ones returns null.
        /// </summary>
        private BaseRaceContainer GetRaceContainer()
        {
            switch (currentQuestState)
            {
                case QuestState.Waiting:
                    return raceContainers[0];
                case QuestState.InProgress:
                    if (!currentQuest.wasCarDeployed)
                    {
                        return raceContainers[1];
                    }
                    else
                    {
                        return raceContainers[2];
                    }
                case QuestState.LockedProgress:
                    return raceContainers[3];
                case QuestState.Complete:
                    return raceContainers[4];
            }

            return null;
        }

        public override void LoadInfo(BaseQuest quest, string cityName)
        {
            currentQuestState = quest.state;
            currentQuest = quest as SimpleRaceQuest;
            currentContainer = GetRaceContainer();

            // Activation comes before filling, so the chosen child is already visible when it
            // receives data.
            EnableCurrentContainer();
            GetRaceContainer().FillData(quest as SimpleRaceQuest);
        }

        /// <summary>
        /// Refills whichever child matches the current state without changing which one is active,
        /// so a state change has to go through ChangeState or LoadInfo instead.
        /// </summary>
        public override void ReloadInfo(BaseQuest quest)
        {
            GetRaceContainer().FillData(quest as SimpleRaceQuest);
            currentQuest = quest as SimpleRaceQuest;
        }

        public override void InitQuestAims(BaseQuest quest)
        {
        }

        public override void ChangeState(QuestState state)
        {
            // Rebuilding only on a real change avoids reactivating and refilling the child when
            // the same state is reported again.
            bool needExtraUpdate = currentQuestState != state;
            currentQuestState = state;

            if (needExtraUpdate)
            {
                // LoadInfo does not use the city name, so an empty string is passed.
                LoadInfo(currentQuest, string.Empty);    
            }
        }

        private void EnableCurrentContainer()
        {
            BaseRaceContainer currentContainer = GetRaceContainer();

            foreach (BaseRaceContainer raceContainer in raceContainers)
            {
                raceContainer.gameObject.SetActive(raceContainer == currentContainer);
            }
        }

        public override UseResource GetCurrentAvard()
        {
            return null;
        }

        public override void SwitchTimers(bool needTimer)
        {
            
        }

        public override QuestButtonType GetButtonType(int num)
        {
            switch (currentQuestState)
            {
                case QuestState.Waiting:
                    return QuestButtonType.Blue;
                case QuestState.InProgress:
                case QuestState.Complete:
                case QuestState.LockedProgress:
                    return GetRaceContainer().GetButtonType(num);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override int GetButtonCount()
        {
            return GetRaceContainer().GetButtonCount();
        }

        public override void InitButton(QuestButton targetButton, int num)
        {
            switch (currentQuestState)
            {
                case QuestState.Waiting:
                    // A waiting quest shows its own token with no price, and the last argument is
                    // true only when endReadyTime is zero or more.
                    targetButton.Init(waitingToken, null, currentQuest.endReadyTime, currentQuest.endReadyTime >= 0);
                    break;
                case QuestState.InProgress:
                    GetRaceContainer().InitTargetButton(targetButton, num);
                    break;
                case QuestState.Complete:
                case QuestState.LockedProgress: 
                    GetRaceContainer().InitTargetButton(targetButton, num);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Every button, whatever the state, reports its index back to OnButtonCallback.
            targetButton.SetCallback(OnButtonCallback, num);
        }

        private void OnButtonCallback(int num)
        {
            switch (currentQuestState)
            {
                case QuestState.Waiting:
                    Accept();
                    break;
                case QuestState.InProgress:
                case QuestState.Complete:
                case QuestState.LockedProgress:
                    OnProgress(num);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Starts the quest through the quest controller and records contract acceptance as the
        /// latest user action.
        /// </summary>
        public void Accept()
        {
            Game.Logic.GameController.QuestController.StartQuest(currentQuest);
            PushManager.UpdateLastUserAction(LastUserAction.AcceptContract);
        }

        public void OnProgress(int num)
        {
            // The panel closes only when the child returns true.
            if (currentContainer.OnProgress(_workshopButton, num))
            {
                Close();
            }
        }
    }
}
