/*
 * Popup for a single quest, opened from a dashboard slot. CreateWindow reads the QuestWindowData
 * passed in, keeps its quest, and lays out button groups and titles for the slot's display state.
 * The button listeners then start, discard, hand in or abandon the quest through the quest
 * controller and close the window. Accepting is the exception: it switches the layout to progress
 * in place.
 */
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.PusnNotification;
using Assets.Scripts.UI.Windows.WindowData;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Quest
{
    public class QuestWindow : BaseWindow
    {
        [SerializeField]
        private GameObject waitingButtonGroup;
        [SerializeField]
        private GameObject timeOffButtonGroup;
        [SerializeField]
        private GameObject progressButtonGroup;

        [SerializeField]
        private Button GoToProgressButton;
        [SerializeField]
        private Button GoToTimeOffButton;

        [SerializeField]
        private GameObject waitingTitleContainer;
        [SerializeField]
        private GameObject progressTitleContainer;
        [SerializeField]
        private GameObject timeOffTitleContainer;

        [SerializeField]
        private UILocale GiveProgressLabel;
        [SerializeField]
        private UILocale GiveTimeOffLabel;

        [SerializeField]
        private UILocale progressTimerLabel;
        [SerializeField]
        private UILocale waitingTimerLabel;
        [SerializeField]
        private UILocale Description;



        private QuestWindowData data;
        private BaseQuest quest;

        [SerializeField]
        private GameObject GetAwardTimtleContainer;
        [SerializeField]
        private GameObject NoButton;


        public override void CreateWindow()
        {
            base.CreateWindow();

            // CreateWindow expects pg to hold a QuestWindowData, since data.Quest is read right
            // after the cast.
            data = pg as QuestWindowData;
            quest = data.Quest;

            CreateContent(data.State);
        }

        private void CreateContent(DashBoardItemState state)
        {
            // Each state enables one button group and one title container; Empty matches no case
            // and leaves the layout as it was.
            switch (state)
            {
                case DashBoardItemState.Waiting:

                    waitingButtonGroup.SetActive(true);
                    timeOffButtonGroup.SetActive(false);
                    progressButtonGroup.SetActive(false);

                    waitingTitleContainer.SetActive(true);
                    progressTitleContainer.SetActive(false);
                    timeOffTitleContainer.SetActive(false);

                    GetAwardTimtleContainer.SetActive(false);
                    

                break;

                case DashBoardItemState.Progress:                  

                    waitingButtonGroup.SetActive(false);
                    timeOffButtonGroup.SetActive(false);
                    progressButtonGroup.SetActive(true);

                    waitingTitleContainer.SetActive(false);
                    progressTitleContainer.SetActive(true);
                    timeOffTitleContainer.SetActive(false);

                    GetAwardTimtleContainer.SetActive(false);
                    
                    break;

                // The award layout reuses the time-off button group, with NoButton hidden.
                case DashBoardItemState.GetAward:
                  

                    waitingButtonGroup.SetActive(false);
                    timeOffButtonGroup.SetActive(true);
                    progressButtonGroup.SetActive(false);

                    waitingTitleContainer.SetActive(false);
                    progressTitleContainer.SetActive(false);
                    timeOffTitleContainer.SetActive(false);

                    GetAwardTimtleContainer.SetActive(true);
                    NoButton.SetActive(false);
                    

                break;

                // NoButton is shown only here; the Waiting and Progress cases don't touch it, so
                // it keeps whatever state it last had.
                case DashBoardItemState.TimeOff:                   

                    waitingButtonGroup.SetActive(false);
                    timeOffButtonGroup.SetActive(true);
                    progressButtonGroup.SetActive(false);

                    waitingTitleContainer.SetActive(false);
                    progressTitleContainer.SetActive(false);
                    timeOffTitleContainer.SetActive(true);

                    GetAwardTimtleContainer.SetActive(false);
                    NoButton.SetActive(true);
                    
                    break;
            }
        }

        #region Buttons listeners

        public void AcceptButtonListener()
        {
            // The field is overwritten with StartQuest's result, which may be null. The push
            // manager records the accept either way, but the layout changes only for a non-null
            // result.
            quest = GameController.QuestController.StartQuest(data.Quest);
            GameController.PushManager.UpdateLastUserAction(LastUserAction.AcceptContract);
            if (quest != null)
            {
                // The window stays open and switches to the progress layout.
                CreateContent(DashBoardItemState.Progress);
            }
        }

        public void GoToCraftButtonListener()
        {
            QuestTrigger questTrigger = quest.Trigger;

            // Only the CraftDetail trigger moves the camera; for any other trigger the window just
            // closes.
            switch (questTrigger)
            {
                case QuestTrigger.CraftDetail:
                    GameController.ViewPathController.StartMovement(ViewPathType.ToCrafting1);
                break;
            }
            Close();
        }

        public void DiscardButtonListener()
        {            
            // Discard and No both remove the quest through the controller before closing.
            GameController.QuestController.RemoveQuest(quest);
            Close();
        }

        public void GiveButtonListener()
        {
            // The button does nothing for an incomplete quest.
            if (quest.IsComplete())
            {
                GameController.QuestController.FinalizeQuest(quest);
                Close();
                // The rate prompt is requested after Close is called.
                GameController.RateController.ShowRate();
            }
        }

        public void NoButtonListener()
        {
            GameController.QuestController.RemoveQuest(quest);
            Close();
        }
        #endregion
    }
}
