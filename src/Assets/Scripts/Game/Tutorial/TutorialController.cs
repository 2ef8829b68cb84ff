/*
 * Drives the tutorial: a chain of main sequences played in config order, plus optional in-game
 * sequences started by game events. One step is active at a time, resolved from config by ID. It
 * advances on the per-frame Update (auto-skip timer, custom-logic polling) and on the public On…
 * handlers, which complete it only when its checker matches. Main progress is saved as a step ID
 * so a restart resumes; in-game sequences save a finished flag and a counter. UI and scene
 * elements register by string ID so each step's mask can be built around its target. Nothing
 * starts until the UI scene has loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Tutorial.CustomLogic;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.GameAnalytics;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial
{
    internal class TutorialController
    {
        #region Fields

        /// <summary>
        /// Seconds after a step begins during which IsInputPassed refuses input; stepTime is reset
        /// in SetStep.
        /// </summary>
        private const float InputDelay = 0.3f;

        private readonly TutorialConfig config;
        private readonly TutorialData data;

        /// <summary>
        /// Keyed by int; the first value of a step's checkerParams chooses which logic to ask.
        /// </summary>
        private readonly Dictionary<int, BaseTutorialCustomLogic> customLogics = new Dictionary<int, BaseTutorialCustomLogic>();

        /// <summary>
        /// Steps of currentSequence resolved from config. currentIndex points into this list, and
        /// IndexOf positions from the config's ID list are used as indexes into it.
        /// </summary>
        private List<OneTutorialStep> currentSteps;
        private TutorSequence currentSequence;
        private int currentIndex;
        /// <summary>
        /// Seconds since the current step began, added up in Update.
        /// </summary>
        private float stepTime;
        private bool isUiLoaded;

        /// <summary>
        /// True while a sequence runs. Before the UI loads it only says the main tutorial still has
        /// to run.
        /// </summary>
        public bool isTutorStarted;
        public OneTutorialStep stepConfig;
        /// <summary>
        /// Null when the step needs no cutout or its target has not registered yet.
        /// </summary>
        public MaskedArea maskArea;

        public Dictionary<string, TutorTargetButton> uiElements = new Dictionary<string, TutorTargetButton>();
        public Dictionary<string, TutorSceneElement> sceneElements = new Dictionary<string, TutorSceneElement>();

        #endregion

        #region Events

        /// <summary>
        /// Receives the step and its sequence ID. A null step marks a sequence ending: 0 when the
        /// main chain ends, the sequence ID for an in-game one.
        /// </summary>
        public event Action<OneTutorialStep, int> OnNewStep;

        #endregion

        public TutorialController()
        {
            config = GameController.ConfigManager.TutorialConfig;
            data = GameController.UserData.tutorialData;
            // Makes sure the list exists so GetSequenceData can append to it.
            if (data.inGameSequences == null) {
                data.inGameSequences = new List<TutorialInGameSquenceData>();
            }

            // Only decided here; the actual start waits for OnUISceneLoaded.
            isTutorStarted = NeedMainTutorial();

            GameController.instance.OnUISceneLoadedEvent += OnUISceneLoaded;
            GameController.instance.UpdateAction += Update;
        }

        #region Registration

        public void RegisterUI(TutorTargetButton button, string id)
        {
            // A later button with the same id replaces the earlier one.
            uiElements[id] = button;

            // the element of the current step appeared after the step began: show the step again on it
            if (stepConfig != null && (id == stepConfig.blackHoleIdentifier || id == stepConfig.fingerCustomElement)) {
                maskArea = CreateMaskArea(stepConfig);
                // currentSequence is set whenever stepConfig is, because SetStep and EndSequence
                // change both together.
                OnNewStep.SafeInvoke(stepConfig, currentSequence.ID);
            }
        }

        public void RegisterSceneElement(TutorSceneElement element, string id)
        {
            sceneElements[id] = element;
        }

        public void RegisterCustomLogic(BaseTutorialCustomLogic logic, int id)
        {
            customLogics[id] = logic;
        }

        #endregion

        #region Start and resume

        private bool NeedMainTutorial()
        {
            // Needs the tutorial switched on in settings, not yet finished in user data, and at
            // least one main sequence.
            return GameController.ConfigManager.GeneralSettings.USE_TUTOR
                && !data.isTutorFinished
                && GetMainSequences().Count > 0;
        }

        private List<TutorSequence> GetMainSequences()
        {
            if (config.sequences == null) {
                return new List<TutorSequence>();
            }
            // Config order is kept; it decides which main sequence follows which and which one a
            // fresh start uses.
            return config.sequences.Where(s => s.isMainSequence).ToList();
        }

        private void OnUISceneLoaded()
        {
            // Unsubscribing makes this run once per controller.
            GameController.instance.OnUISceneLoadedEvent -= OnUISceneLoaded;
            isUiLoaded = true;

            if (!isTutorStarted) {
                return;
            }

            // A negative saved step means no main step has been stored yet, so the extra starting
            // resources are granted; once a needSave step is saved, a reload skips this.
            if (data.currentStep < 0 && config.additionalResources != null) {
                foreach (var resource in config.additionalResources) {
                    GameController.ResourceController.AddResource(resource);
                }
                GameController.UserData.playerData.Invalidate();
            }

            TutorSequence sequence;
            int index;
            FindSavedStep(out sequence, out index);
            StartSequence(sequence, index);
        }

        /// <summary>
        /// Falls back to the first main sequence at index 0 when nothing is saved or the saved ID
        /// is in no main sequence. Otherwise it returns the first main sequence listing that ID:
        /// with A [3,5] and B [12,14], a saved 12 gives B at 0. mains[0] needs at least one main
        /// sequence, as NeedMainTutorial requires.
        /// </summary>
        private void FindSavedStep(out TutorSequence sequence, out int index)
        {
            var mains = GetMainSequences();
            sequence = mains[0];
            index = 0;
            if (data.currentStep < 0) {
                return;
            }

            foreach (var main in mains) {
                var position = main.steps.IndexOf(data.currentStep);
                if (position >= 0) {
                    sequence = main;
                    index = position;
                    return;
                }
            }
        }

        /// <summary>
        /// Gives the camera target of the current step, or of the saved step before the UI has
        /// loaded and started it; otherwise the default view.
        /// </summary>
        public ViewPathType GetStartView()
        {
            if (isTutorStarted) {
                var step = stepConfig;
                if (step == null) {
                    TutorSequence sequence;
                    int index;
                    FindSavedStep(out sequence, out index);
                    // ElementAtOrDefault yields null when the index is past the resolved list, and
                    // that falls through to the default view.
                    step = GetSteps(sequence).ElementAtOrDefault(index);
                }
                if (step != null) {
                    return step.targetCameraPosition;
                }
            }
            return GameController.ViewPathController.defaultView;
        }

        #endregion

        #region Steps

        private List<OneTutorialStep> GetSteps(TutorSequence sequence)
        {
            // Main sequences draw steps from generalStep, others from usefulSteps, so the same ID
            // can mean different steps in each pool.
            var pool = sequence.isMainSequence ? config.generalStep : config.usefulSteps;
            var steps = new List<OneTutorialStep>();
            foreach (var id in sequence.steps) {
                // With duplicate IDs in a pool, the first one wins.
                var step = pool.FirstOrDefault(s => s.id == id);
                // A missing step is logged and dropped, so the resolved list can be shorter than
                // sequence.steps.
                if (step == null) {
                    Debug.LogErrorFormat("Tutorial: no step {0} for sequence {1}", id, sequence.ID);
                    continue;
                }
                steps.Add(step);
            }
            return steps;
        }

        /// <summary>
        /// Replaces any running sequence without calling EndSequence, so the replaced one is
        /// neither marked finished nor announced.
        /// </summary>
        private void StartSequence(TutorSequence sequence, int index)
        {
            isTutorStarted = true;
            currentSequence = sequence;
            currentSteps = GetSteps(sequence);
            SetStep(index);
        }

        private void SetStep(int index)
        {
            // Running past the end counts as completion, so a sequence with no resolved steps ends
            // at once.
            if (index >= currentSteps.Count) {
                EndSequence(false);
                return;
            }

            currentIndex = index;
            stepConfig = currentSteps[index];
            stepTime = 0f;
            // The mask may be null until the target registers; RegisterUI, and Update for
            // black-hole steps, rebuild it.
            maskArea = CreateMaskArea(stepConfig);

            // Only flagged steps of main sequences are stored, so a restart resumes at the last
            // flagged step, not at the exact step shown.
            if (currentSequence.isMainSequence && stepConfig.needSave) {
                data.currentStep = stepConfig.id;
                data.Invalidate();
                GameController.UserData.SaveChangedData();
            }

            OnNewStep.SafeInvoke(stepConfig, currentSequence.ID);
        }

        private void CompleteStep()
        {
            if (stepConfig == null) {
                return;
            }

            // The first additional entry whose checker passes and whose sequence lists the step ID
            // jumps there. Check treats checker types other than CustomLogic and CompleteQuest as
            // met, and entries with an unknown sequence are skipped.
            if (stepConfig.additionalSteps != null) {
                foreach (var additional in stepConfig.additionalSteps) {
                    if (!Check(additional.checker, additional.checkerValue)) {
                        continue;
                    }
                    var sequence = config.sequences.FirstOrDefault(s => s.ID == additional.sequenceID);
                    if (sequence != null && sequence.steps.Contains(additional.stepID)) {
                        StartSequence(sequence, sequence.steps.IndexOf(additional.stepID));
                        return;
                    }
                }
            }

            // With no jump, moves to the next step; past the end, SetStep ends the sequence.
            SetStep(currentIndex + 1);
        }

        private void EndSequence(bool skipped)
        {
            // Kept before the fields are cleared, because the branches below still need it.
            var sequence = currentSequence;
            isTutorStarted = false;
            stepConfig = null;
            maskArea = null;
            currentSteps = null;
            currentSequence = null;

            if (sequence.isMainSequence) {
                var mains = GetMainSequences();
                // Finishing main sequence k starts k+1. With three main sequences, finishing the
                // third, or skipping any of them, marks the whole tutorial finished.
                var next = mains.IndexOf(sequence) + 1;
                if (!skipped && next < mains.Count) {
                    StartSequence(mains[next], 0);
                    return;
                }

                data.isTutorFinished = true;
                // The reset to -1 leaves no saved step; isTutorFinished keeps NeedMainTutorial
                // false on later launches.
                data.currentStep = -1;
                data.Invalidate();
                GameController.UserData.SaveChangedData();
                GAHelper.Instance.DesignEvent("Tutorial", skipped ? "Skip" : "Complete");
                OnNewStep.SafeInvoke(null, 0);
            }
            else {
                // A skip also sets isFinished, so TryStartInGameSequence never offers this
                // sequence again; counter goes up on both completion and skip.
                var sequenceData = GetSequenceData(sequence.ID);
                sequenceData.isFinished = true;
                sequenceData.counter++;
                data.Invalidate();
                GameController.UserData.SaveChangedData();
                OnNewStep.SafeInvoke(null, sequence.ID);
            }
        }

        /// <summary>
        /// Ends the sequence as skipped: for a main sequence this ends the whole main chain, for an
        /// in-game sequence it matches completion.
        /// </summary>
        public void Skip()
        {
            if (!isTutorStarted || currentSequence == null) {
                return;
            }
            EndSequence(true);
        }

        private void Update()
        {
            if (stepConfig == null) {
                return;
            }

            // Counted before the checks below, so auto-skip and InputDelay compare against time
            // already spent on this step.
            stepTime += Time.deltaTime;

            if (stepConfig.needBlackHole) {
                // Rebuilt each frame so the cutout follows a moving target or one that registers
                // late.
                maskArea = CreateMaskArea(stepConfig);
            }

            // Auto-skip is checked before custom logic, so a step that has timed out completes
            // even if its logic would also pass.
            if (stepConfig.needAutoSkip && stepTime >= stepConfig.waitForAutoSkip) {
                CompleteStep();
                return;
            }

            // Custom logic is polled every frame rather than raised as an event.
            if (stepConfig.checker == TutorCheckType.CustomLogic && CheckCustomLogic(stepConfig.checkerParams)) {
                CompleteStep();
            }
        }

        #endregion

        #region Checkers

        /// <summary>
        /// parameters[0] selects the logic; the whole list, selector included, goes to it.
        /// </summary>
        private bool CheckCustomLogic(List<int> parameters)
        {
            if (parameters == null || parameters.Count == 0) {
                return false;
            }

            BaseTutorialCustomLogic logic;
            if (!customLogics.TryGetValue(parameters[0], out logic) || logic == null) {
                return false;
            }
            return logic.CheckCustomLogic(parameters);
        }

        /// <summary>
        /// Only CustomLogic and CompleteQuest are evaluated; every other checker type counts as
        /// met. For CustomLogic the value becomes a one-element list and acts as the logic ID.
        /// </summary>
        private bool Check(TutorCheckType checker, int value)
        {
            switch (checker) {
                case TutorCheckType.CustomLogic:
                    return CheckCustomLogic(new List<int> { value });
                case TutorCheckType.CompleteQuest:
                    var quest = GameController.QuestController.GetQuestByID(value);
                    return quest != null && quest.state == QuestState.Complete;
                default:
                    return true;
            }
        }

        private bool IsCurrentChecker(TutorCheckType checker)
        {
            return stepConfig != null && stepConfig.checker == checker;
        }

        private bool IsCurrentChecker(TutorCheckType checker, int value)
        {
            if (!IsCurrentChecker(checker)) {
                return false;
            }
            // A step with no checker params accepts any value; otherwise its first param must
            // equal value.
            return stepConfig.checkerParams == null || stepConfig.checkerParams.Count == 0 || stepConfig.checkerParams[0] == value;
        }

        /// <summary>
        /// Input is free with no tutorial step. It is blocked for the first InputDelay seconds of a
        /// step, then blocked only while the camera path is moving, unless the step asks for custom
        /// input.
        /// </summary>
        public bool IsInputPassed()
        {
            if (!isTutorStarted || stepConfig == null) {
                return true;
            }
            if (stepTime < InputDelay) {
                return false;
            }
            return !GameController.ViewPathController.IsMoving || stepConfig.needCustomInput;
        }

        public void OnHeadClick()
        {
            if (IsCurrentChecker(TutorCheckType.ClickHead)) {
                CompleteStep();
            }
        }

        public void OnBlackHoleClick()
        {
            if (IsCurrentChecker(TutorCheckType.ClickBlackHole)) {
                CompleteStep();
            }
        }

        public void OnBlackHoleElemClick()
        {
            if (IsCurrentChecker(TutorCheckType.ClickBlackHoleElem)) {
                CompleteStep();
            }
        }

        public void OnBlackHoleSceneClick()
        {
            if (IsCurrentChecker(TutorCheckType.ClickBlackHoleSceneElem)) {
                CompleteStep();
            }
        }

        public void OnCompleteQuest(BaseQuest quest)
        {
            // Marks the tutorial quest as done and invalidates the data, without saving at once.
            if (config.questForTutorial != null && quest.id == config.questForTutorial.ID && !data.wasQuest) {
                data.wasQuest = true;
                data.Invalidate();
            }

            // The running step gets the event first; only if it does not use the event can an
            // in-game sequence start.
            if (IsCurrentChecker(TutorCheckType.CompleteQuest, quest.id)) {
                CompleteStep();
                return;
            }
            TryStartInGameSequence(TutorCheckType.CompleteQuest, quest.id);
        }

        public void OnCarInShop()
        {
            if (IsCurrentChecker(TutorCheckType.CarInShop)) {
                CompleteStep();
                return;
            }
            // Passes 0 because TryStartInGameSequence ignores checkerValue for CarInShop.
            TryStartInGameSequence(TutorCheckType.CarInShop, 0);
        }

        public void OnOfferStart(int offerId)
        {
            if (IsCurrentChecker(TutorCheckType.OfferStart, offerId)) {
                CompleteStep();
                return;
            }
            TryStartInGameSequence(TutorCheckType.OfferStart, offerId);
        }

        #endregion

        #region In-game sequences

        /// <summary>
        /// Creates and stores a record on first lookup, so even a read-only check adds an entry to
        /// user data.
        /// </summary>
        private TutorialInGameSquenceData GetSequenceData(int id)
        {
            var sequenceData = data.inGameSequences.FirstOrDefault(s => s.ID == id);
            if (sequenceData == null) {
                sequenceData = new TutorialInGameSquenceData { ID = id };
                data.inGameSequences.Add(sequenceData);
            }
            return sequenceData;
        }

        private void TryStartInGameSequence(TutorCheckType checker, int value)
        {
            // In-game sequences never interrupt a running sequence, and never start before the UI
            // loads or with the tutorial switched off.
            if (isTutorStarted || !isUiLoaded || config.sequences == null || !GameController.ConfigManager.GeneralSettings.USE_TUTOR) {
                return;
            }

            // The first eligible sequence in config order starts; the others wait for a later
            // event.
            foreach (var sequence in config.sequences) {
                if (sequence.isMainSequence || sequence.checker != checker) {
                    continue;
                }
                if (checker != TutorCheckType.CarInShop && sequence.checkerValue != value) {
                    continue;
                }
                if (GetSequenceData(sequence.ID).isFinished) {
                    continue;
                }
                // Every additional checker must pass, judged by Check's rules.
                if (sequence.additionalCheckers != null && sequence.additionalCheckers.Any(c => !Check(c.checker, c.checkerValue))) {
                    continue;
                }

                StartSequence(sequence, 0);
                return;
            }
        }

        #endregion

        #region Mask

        private MaskedArea CreateMaskArea(OneTutorialStep step)
        {
            // No cutout for this step.
            if (!step.needBlackHole || string.IsNullOrEmpty(step.blackHoleIdentifier)) {
                return null;
            }

            var area = new MaskedArea {
                objectName = step.blackHoleIdentifier,
                interactableArea = step.needCustomInput,
                scale = 1f
            };

            // Scene targets get a square centred on the collider's screen point with sides of 20%
            // of screen height: a 1080-pixel-tall screen gives half = 108, so a 216-pixel square.
            if (step.needSceneBlackHole) {
                TutorSceneElement element;
                // A missing element or missing main camera gives null; for black-hole steps Update
                // retries every frame.
                if (!sceneElements.TryGetValue(step.blackHoleIdentifier, out element) || element == null || Camera.main == null) {
                    return null;
                }
                var center = Camera.main.WorldToScreenPoint(element.targetCollider.transform.position);
                var half = Screen.height * 0.1f;
                area.x1 = center.x - half;
                area.y1 = center.y - half;
                area.x2 = center.x + half;
                area.y2 = center.y + half;
                return area;
            }

            TutorTargetButton button;
            if (!uiElements.TryGetValue(step.blackHoleIdentifier, out button) || button == null || button.elem == null) {
                return null;
            }
            // Builds UI target bounds from pivot, size and lossy scale, without rotation. Size
            // 200×100 at scale 1, pivot (0.5, 0.5) and position (500, 300) gives x1 400, y1 250,
            // x2 600, y2 350.
            var rect = button.elem;
            var scaled = Vector3.Scale(rect.rect.size, rect.lossyScale);
            area.x1 = rect.position.x - scaled.x * rect.pivot.x;
            area.y1 = rect.position.y - scaled.y * rect.pivot.y;
            area.x2 = area.x1 + scaled.x;
            area.y2 = area.y1 + scaled.y;
            return area;
        }

        #endregion

        /// <summary>
        /// Reports the step that was active at quit, only when a step is active.
        /// </summary>
        public void ApplicationQuit()
        {
            if (isTutorStarted && stepConfig != null) {
                GAHelper.Instance.DesignEvent("TutorialQuit_step", stepConfig.id.ToString());
            }
        }
    }
}
