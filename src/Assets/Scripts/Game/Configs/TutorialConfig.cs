/*
 * Tutorial data read from JSON. The tutorial is described as steps (OneTutorialStep) grouped into
 * sequences (TutorSequence), each with checker types and values that decide when to move on or
 * branch. Step ids and sequence numbers build each step's localisation key. The quests step id is
 * hidden from JSON readers behind a property that returns 0 whenever the general settings turn the
 * tutorial off. That ties this config to GameController.ConfigManager being loaded before the
 * property is read.
 */
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UserResources;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Configs
{
    public class TutorialConfig
    {
        /// <summary>
        /// Config-wide default in seconds, as a float; each step also has its own integer
        /// waitForAutoSkip.
        /// </summary>
        public float waitForAutoSkip = 5f;
        public List<OneTutorialStep> generalStep;
        public List<OneTutorialStep> usefulSteps;

        public List<TutorSequence> sequences;

        public List<UseResource> additionalResources;

        public int startQuestsSequenceID;

        /// <summary>
        /// Serialized by LitJson even though it is private; code reads it through StepForQuestsID.
        /// </summary>
        [LitJson.JsonInclude]
        private int stepForQuestsID;
        [LitJson.JsonIgnore]
        public int StepForQuestsID
        {
            get
            {
                if (!GameController.ConfigManager.GeneralSettings.USE_TUTOR)
                {
                    return 0;
                }
                return stepForQuestsID;
            }
        }

        public RaceQuestQueueParams questForTutorial;

        public QuestType questForTutorialType = QuestType.SimpleRace;

        public int carCraftHackID;
    }

    public class TutorSequence
    {
        public int ID;

        public List<int> steps;

        public bool isMainSequence;

        public TutorCheckType checker;
        public int checkerValue;
        public List<TutorChecker> additionalCheckers;
    }

    public class TutorChecker
    {
        public TutorCheckType checker;
        public int checkerValue;
    }

    public class OneTutorialStep
    {
        [UniqueField]
        public int id;

        [FilterParams]
        public int sequence = 1;

        [ConfigHeader(Header = "Head params")]
        public string headTextTemplate = "TUTOR_SQ{0}_{1}";

        [LitJson.JsonIgnore]
        public string headText
        {
            get
            {
                // Fills the template with sequence, then id: sequence 2 and id 5 give
                // "TUTOR_SQ2_5".
                return string.Format(headTextTemplate, sequence, id);
            }
        }

        public HeadPosition headPosition;

        // <--! Head settings !-->

        public bool needHeadContinueText;

        // <--! Black hole params !-->

        [ConfigHeader(Header = "Black hole params")]

        public bool needBlackHole;

        public bool needSceneBlackHole;
        public string blackHoleIdentifier;

        public TutorHoleType holeType;
        public bool needPulse = false;

        // <--! Finger settings !-->

        [ConfigHeader(Header = "Finger settings")]

        public TutorialFingerType fingerType;
        public string fingerCustomElement;

        public string fingerAnimTrigger = "Idle";

        // <--! Next step switch params !-->

        [ConfigHeader(Header = "Next step switch params")]

        public TutorCheckType checker;
        public List<int> checkerParams;

        // <--! Skip params !-->

        [ConfigHeader(Header = "Skip params")]

        public int waitForAutoSkip;

        [LitJson.JsonIgnore]
        public bool needAutoSkip
        {
            get
            {
                return waitForAutoSkip > 0;
            }
        }

        public bool canSkip;

        // <--! Other !-->

        [ConfigHeader(Header = "Other")]
        public bool needCustomInput;

        public bool needSave;

        public ViewPathType targetCameraPosition;

        public List<AdditionalStep> additionalSteps;
    }

    public class AdditionalStep
    {
        public int stepID;
        public int sequenceID;

        public TutorCheckType checker;
        public int checkerValue;
    }
}
