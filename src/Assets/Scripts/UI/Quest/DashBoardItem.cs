/*
 * Drives one quest slot on the dashboard. Init stores a quest and maps its state and deadlines to
 * a display state once, and Reset puts the slot back to Empty. Every frame, Update shows the
 * container matching that display state and hides the others. For the timed states it also
 * refreshes the countdown label from the quest's deadline and the controller's current Unix time.
 * Clicking a non-empty slot opens the quest window with the current display state and quest.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.UI.Windows.WindowData;
using Assets.Scripts.UI.WindowManager;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Quest
{
    public class DashBoardItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject emptyState;
        [SerializeField]
        private GameObject progressState;
        [SerializeField]
        private GameObject getAwardState;
        [SerializeField]
        private GameObject waitingState;

        /// <summary>
        /// Display state; it changes only in CheckState and Reset, not when a countdown reaches
        /// zero during Update.
        /// </summary>
        private DashBoardItemState state;

        private BaseQuest quest;

        [SerializeField]
        private UILocale WaitnigTimeLabel;
        [SerializeField]
        private UILocale AwardLabel;
        [SerializeField]
        private UILocale ProgressTimeLabel;
        [SerializeField]
        private UILocale ProgressLabel;

        /// <summary>
        /// Seconds left until the relevant deadline, recomputed from the quest every frame.
        /// </summary>
        private float timeVariable;

        [SerializeField]
        private GameObject timeOffContainer;

        public void Init(BaseQuest quest)
        {
            this.quest = quest;            
            CheckState();
        }

        private void CheckState()
        {            
            // Quest states other than Waiting and InProgress leave the previous display state in
            // place, for example Empty after a Reset.
            switch (quest.state)
            {
                case Game.Logic.Quests.QuestState.Waiting:
                    timeVariable = quest.endReadyTime - GameController.CurrentUnixTime;
                    state = DashBoardItemState.Waiting;
                break;

                case Game.Logic.Quests.QuestState.InProgress:
                    // A completed quest shows the award state regardless of time left.
                    if (quest.IsComplete())
                    {
                        state = DashBoardItemState.GetAward;
                    }
                    else
                    {
                        timeVariable = quest.endTime - GameController.CurrentUnixTime;
                        // Example: endTime 1000 with a current time of 1000 gives 0, which counts
                        // as time off, not progress.
                        if (timeVariable > 0)
                        {
                            state = DashBoardItemState.Progress;
                        }
                        else
                        {
                            state = DashBoardItemState.TimeOff;
                        }
                    }                    
                break;
            }            
        }

        public void Reset()
        {
            state = DashBoardItemState.Empty;
            // Containers are updated at once so the slot is already shown empty before the next
            // Update.
            UpdateEmptyContainer();
        }

        public void OnClickItem()
        {
            if (state != DashBoardItemState.Empty)
            {
                // The window receives the state computed in CheckState, so its layout matches what
                // the slot shows.
                WindowManager.WindowManager.Open(WindowId.QuestWindow, new QuestWindowData(state, quest));
            }
            else
            {
                Debug.LogError("clicked item state is empty");
            }
        }

        private void Update()
        {
            switch (state)
            {
                case DashBoardItemState.GetAward:
                    UpdateGetAwardContainer();                    
                    break;
                case DashBoardItemState.Progress:
                    UpdateProgressContainer();                    
                    break;
                case DashBoardItemState.Empty:
                    UpdateEmptyContainer();
                    break;
                case DashBoardItemState.Waiting:
                    UpdateWaitingContainer();
                    break;
                case DashBoardItemState.TimeOff:
                    UpdateTimeOffContainer();
                    break;

                default:
                break;
            }
        }

        private void UpdateTimeOffContainer()
        {
            // Each toggle checks activeSelf first, so SetActive is called only when visibility
            // actually changes.
            if (emptyState.activeSelf) emptyState.SetActive(false);
            if (getAwardState.activeSelf) getAwardState.SetActive(false);
            if (progressState.activeSelf) progressState.SetActive(false);
            if (waitingState.activeSelf) waitingState.SetActive(false);
            if (!timeOffContainer.activeSelf) timeOffContainer.SetActive(true);
        }

        private void UpdateGetAwardContainer()
        {
            if (emptyState.activeSelf) emptyState.SetActive(false);
            if (!getAwardState.activeSelf) getAwardState.SetActive(true);
            if (progressState.activeSelf) progressState.SetActive(false);
            if (waitingState.activeSelf) waitingState.SetActive(false);

            if (timeOffContainer.activeSelf) timeOffContainer.SetActive(false);

            // The award label is rewritten every frame while the slot is in this state.
            AwardLabel.SetParams(quest.Award);            
        }

        private void UpdateProgressContainer()
        {
            if (emptyState.activeSelf) emptyState.SetActive(false);
            if (getAwardState.activeSelf) getAwardState.SetActive(false);
            if (!progressState.activeSelf) progressState.SetActive(true);
            if (waitingState.activeSelf) waitingState.SetActive(false);

            if (timeOffContainer.activeSelf) timeOffContainer.SetActive(false);

            // Example: 90 seconds left with a 0.016 s frame gives 89.984, which the int cast
            // truncates to 89 before conversion.
            timeVariable = quest.endTime - GameController.CurrentUnixTime;            
            // Once the deadline passes, the label keeps its last value; the display state is not
            // switched here.
            if (timeVariable > 0)
            {
                timeVariable -= Time.deltaTime;
                TimeConverter c = new TimeConverter((int)timeVariable);
                ProgressTimeLabel.SetParams(c.Hours, c.Minutes, c.Seconds);
            }
            
        }
               
        private void UpdateEmptyContainer()
        {
            if (!emptyState.activeSelf) emptyState.SetActive(true);
            if (getAwardState.activeSelf) getAwardState.SetActive(false);
            if (progressState.activeSelf) progressState.SetActive(false);
            if (waitingState.activeSelf) waitingState.SetActive(false);

            if (timeOffContainer.activeSelf) timeOffContainer.SetActive(false);

        }        

        private void UpdateWaitingContainer()
        {
            if (emptyState.activeSelf) emptyState.SetActive(false);
            if (getAwardState.activeSelf) getAwardState.SetActive(false);
            if (progressState.activeSelf) progressState.SetActive(false);
           
            if (!waitingState.activeSelf) waitingState.SetActive(true);

            if (timeOffContainer.activeSelf) timeOffContainer.SetActive(false);

            // Same countdown as the progress state, but measured against the ready time.
            timeVariable = quest.endReadyTime - GameController.CurrentUnixTime;            
            if (timeVariable > 0)
            {
                timeVariable -= Time.deltaTime;
                TimeConverter c = new TimeConverter((int)timeVariable);
                WaitnigTimeLabel.SetParams(c.Hours, c.Minutes, c.Seconds);
            }
            
        }
    }
}
