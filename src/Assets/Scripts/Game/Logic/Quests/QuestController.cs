/*
 * Keeps the live quest list, loads it from user data through QuestReader and rebuilds it whenever
 * user data reloads. Most state-changing methods change a quest or the list, then write the whole
 * list back with questReader.UpdateQuestData and raise OnUpdateStateQuest. Ending a quest usually
 * asks generator for the next quest in its tree, passing the state it ended in. Blocker checks
 * compare a threshold with a value from the static functor tables or the grade controller, and a
 * negative threshold always passes.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.UserData.Quest;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.Quests {
    public class QuestController {
        #region Blockers
        /// <summary>
        /// Keys of the two static functor tables used by the BlockerType overloads of CheckBlocker.
        /// </summary>
        public enum BlockerType {
            garageLevel,
            generateCompleteRatio,
            blockersCompleteCount,
            unitsCount,
            unitsPerfomansePerSec,
            totalCompleteCount,
            sessionsCount,
            lifetime
        }

        /// <summary>
        /// Static tables shared by all controllers, one per value type. Each maps a blocker to a
        /// function of the quest type, whose result the given value must reach.
        /// </summary>
        public static Dictionary<BlockerType, Func<QuestType, float>> blockerFloatFunctors = new Dictionary<BlockerType, Func<QuestType, float>>();
        public static Dictionary<BlockerType, Func<QuestType, int>> blockerIntFunctors = new Dictionary<BlockerType, Func<QuestType, int>>();
        #endregion
        public delegate void UpdateStateQuest();

        public event UpdateStateQuest OnUpdateStateQuest;
        public event Action OnFinalizeQuest;

        /// <summary>
        /// A negative value passes at once. Otherwise the value must be at least the float
        /// functor's result: value 5 with a functor result of 3 passes, with 7 it fails. A type
        /// with no float functor fails.
        /// </summary>
        public bool CheckBlocker(BlockerType type, float value, QuestType questType) {
            if (value < 0) 
                return true;
            else
            if (blockerFloatFunctors.ContainsKey(type)) {
                return value >= blockerFloatFunctors[type](questType);
            }
            return false;
        }

        /// <summary>
        /// Int counterpart that reads only blockerIntFunctors, so a type registered only in the
        /// float table fails here.
        /// </summary>
        public bool CheckBlocker(BlockerType type, int value, QuestType questType) {
            if (value < 0) 
                return true;
            else
            if (blockerIntFunctors.ContainsKey(type)) {
                return value >= blockerIntFunctors[type](questType);
            }
            return false;
        }

        /// <summary>
        /// The value is the minimum required, and the grade controller's current value for the type
        /// must reach it. For example, value 3 against a current value of 2 gives false.
        /// </summary>
        public bool CheckBlocker(GradeLockType type, int value, QuestType questType) {
            if (value < 0) //if condition -1 or less we unblock quest
                return true;

            int currentValue = GameController.GradeController.GetValueByType(type);
            return currentValue >= value;
        }

        /// <summary>
        /// The float threshold is compared with an int current value, so a value of 2.5 needs a
        /// current value of 3.
        /// </summary>
        public bool CheckBlocker(GradeLockType type, float value, QuestType questType) {
            if (value < 0) //if condition -1 or less we unblock quest
                return true;

            int currentValue = GameController.GradeController.GetValueByType(type);
            return currentValue >= value;
        }

        /// <summary>
        /// Subscribed in the constructor, so every user-data reload throws away and rebuilds the
        /// controller's state.
        /// </summary>
        private void UserDataOnOnReloadUserData() {
            ReloadQuestController();
        }

        /// <summary>
        /// The order matters: questData must be set before QuestReader wraps it, and LoadQuests
        /// replaces the list from saved data. The generator is built last, with this controller and
        /// the factory.
        /// </summary>
        private void ReloadQuestController() {
            questData = GameController.UserData.questData;
            questReader = new QuestReader(questData);
            tmpFactory = new QuestFactory();
            questList = new List<BaseQuest>();
            LoadQuests();
            generator = new QuestGenerator(this, tmpFactory);
        }

        /// <summary>
        /// Runs a Car-trigger progress pass over the loaded quests with no parameters.
        /// </summary>
        public void InitialCheck() {
            CheckQuest(QuestTrigger.Car);
        }

        /// <summary>
        /// Subscribes before the first load so later reloads go through the same rebuild path.
        /// </summary>
        public QuestController() {
            GameController.UserData.OnReloadUserData += UserDataOnOnReloadUserData;
            ReloadQuestController();
        }

        /// <summary>
        /// After sorting, timed quests come soonest first and quests without a timer come last.
        /// </summary>
        private void LoadQuests() {
            questList = questReader.GetSavedQuest();
            questList.Sort(new LoadedQuestsComparer());
            if (OnUpdateStateQuest != null) OnUpdateStateQuest();
        }

        /// <summary>
        /// Appends the quest, saves the full list and counts it as generated for its type.
        /// </summary>
        public void AddQuest(BaseQuest quest) {
            questList.Add(quest);

            questReader.UpdateQuestData(questList);

            quest.PrintDebug();

            // The array is indexed by the QuestType's int value, so every type value must fall
            // within generatedCount.
            questData.userStory.generatedCount[(int)quest.Type]++;
            questData.userStory.isDataChanged = true;

            if (OnUpdateStateQuest != null) OnUpdateStateQuest();
        }

        /// <summary>
        /// Iterates a copy because RemoveQuest shrinks questList during the loop. Each Waiting
        /// quest goes through RemoveQuest's non-Fail branch, which logs "Not accepted". Returns how
        /// many quests remain.
        /// </summary>
        public int StopWaitingCurrentQuest() {
            var tmplist = new List<BaseQuest>(questList);
            for (var i = 0; i < tmplist.Count; i++)
            {
                var quest = tmplist[i];
                if (quest.state == QuestState.Waiting)
                {
                    RemoveQuest(quest);
                }
            }

            questData.ClearAllData();

            return questList.Count;
        }

        /// <summary>
        /// Drops Waiting quests whose saved entry, matched by id and type, has a treeVersion below
        /// Constants.Quests.CurrentTreeVersion. It removes both the saved entry and the live quest.
        /// </summary>
        public void RemoveOldQuests() {
            for (int i = 0; i < GameController.QuestController.questList.Count; i++) {
                if (questList[i].state != QuestState.Waiting) continue;
                for (int j = 0; j < GameController.UserData.questData.currentQuests.Count; j++) {
                    int questId = questList[i].id;
                    QuestType questType = questList[i].Type;
                    CurrentQuestData tmpQuest = GameController.UserData.questData.currentQuests[j];
                    if (tmpQuest.questId == questId && tmpQuest.QuestType == questType &&
                        tmpQuest.treeVersion < Constants.Quests.CurrentTreeVersion) {
                        GameController.UserData.questData.currentQuests.RemoveAt(j);
                        GameController.UserData.questData.Invalidate();
                        RemoveQuest(questList[i]);
                        // After the removal the next quest has shifted into slot i, so i is
                        // stepped back and the inner search stops.
                        j--;
                        i--;
                        break;
                    }
                }
            }

            questData.ClearAllData();
        }
        /// <summary>
        /// Only quests with this trigger and a state of InProgress, Complete or LockedProgress
        /// receive the parameters. The list is saved only if at least one quest was updated.
        /// </summary>
        public void CheckQuest(QuestTrigger trigger, object[] parameters = null) {
            bool saveFlag = false;
            foreach (var quest in questList) {
                if (quest.Trigger == trigger && quest.NeedCheckProgress()) {
                    quest.UpdateProgress(parameters);
                    saveFlag = true;
                }
            }

            if (saveFlag)
                questReader.UpdateQuestData(questList);
        }

        /// <summary>
        /// Calls UpdateProgress on every quest with null parameters whatever its state, leaving
        /// subclasses to filter, then saves once.
        /// </summary>
        public void UpdateAllProgressQuests() {
            for (int i = 0; i < questList.Count; i++) {
                questList[i].UpdateProgress();
            }
            questReader.UpdateQuestData(questList);
        }

        /// <summary>
        /// Checks each quest's deadline against GameController.CurrentUnixTime according to its
        /// state, and re-evaluates locked quests.
        /// </summary>
        public void UpdateQuestsTime() {
            for (int i = 0; i < questList.Count; i++) {
                switch (questList[i].state) {
                    case QuestState.Waiting:
                        // A negative endReadyTime means the offer never expires. With endReadyTime
                        // 1000 and a current time of 1000, the offer expires.
                        if(questList[i].endReadyTime >= 0 && questList[i].endReadyTime - GameController.CurrentUnixTime <= 0) {
                            var quest = questList[i];

                            RemoveQuest(quest);
                            // RemoveQuest shifted the list, so i is stepped back to avoid skipping
                            // the next quest. The tree then continues as if the offer was ignored.
                            i--;
                            
                            generator.GenerateNextTreeQuest(quest.id, quest.Type, QuestState.Ignore);
                        }
                        break;
                    case QuestState.InProgress:
                        // A negative endTime means no deadline. An expired quest stays in the list
                        // in the Fail state, and RemoveQuest later charges its Penalty.
                        if(questList[i].endTime >= 0 && questList[i].endTime - GameController.CurrentUnixTime <= 0) {
                            FailQuestByTime(questList[i]);
                            questReader.UpdateQuestData(questList);
                            if (OnUpdateStateQuest != null) OnUpdateStateQuest();
                        }
                        break;
                    case QuestState.LockedProgress:
                        questList[i].UpdateProgress();
                        break;
                }
            }
        }

        /// <summary>
        /// Marks the quest failed, saves, notifies and reports to analytics, but doesn't remove the
        /// quest from the list.
        /// </summary>
        private void FailQuestByTime(BaseQuest quest) {
            quest.OnFailQuestByTime();
            questReader.UpdateQuestData(questList);
            if (OnUpdateStateQuest != null) OnUpdateStateQuest();
            Extensions.SafeInvoke(OnFailQuest);
            GAHelper.Instance.DesignEvent("EndContract_id", quest.id.ToString(), "Fail");
            GAHelper.Instance.DesignEvent(string.Format("quest_{0}", quest.Type.ToString()), quest.id.ToString(), "Fail");
        }

        /// <summary>
        /// Penalty and next-tree generation happen inside RemoveQuest only if the quest's state is
        /// already Fail.
        /// </summary>
        public void FailQuest(BaseQuest quest) {
            Extensions.SafeInvoke(OnFinalizeQuest);

            RemoveQuest(quest);
        }

        /// <summary>
        /// A quest in the Fail state pays its Penalty and advances its tree with Fail. Any other
        /// state is logged to analytics as "Not accepted" before removal.
        /// </summary>
        public void RemoveQuest(BaseQuest quest)
        {
            if (quest.state == QuestState.Fail)
            {
                GameController.ResourceController.UseResource(quest.Penalty);
                generator.GenerateNextTreeQuest(quest.id, quest.Type, QuestState.Fail);
            }else
            {
                GAHelper.Instance.DesignEvent("EndContract_id", quest.id.ToString(), "Not accepted");
                GAHelper.Instance.DesignEvent(string.Format("quest_{0}", quest.Type.ToString()), quest.id.ToString(), "Not accepted");
            }

            questList.Remove(quest);
            questReader.UpdateQuestData(questList);
            if (OnUpdateStateQuest != null) OnUpdateStateQuest();
        }

        /// <summary>
        /// Counts the completion by type, and as a blocker too when isBlocker is set, then sets
        /// Complete. The quest stays in the list until it is finalized or discarded, and the
        /// tutorial controller is told last.
        /// </summary>
        public void CompleteQuest(BaseQuest quest) {
            questData.userStory.completeCount[(int)quest.Type]++;
            if(quest.isBlocker) {
                questData.userStory.completeBlockersCount[(int) quest.Type]++;
            }
            quest.OnCompleteQuest();

            questData.userStory.isDataChanged = true;

            questReader.UpdateQuestData(questList);
            if (OnUpdateStateQuest != null) OnUpdateStateQuest();
            Extensions.SafeInvoke(OnCompleteQuest);

            GameController.TutorialController.OnCompleteQuest(quest);
        }

        /// <summary>
        /// Once a quest is LockedProgress, UpdateQuestsTime keeps calling its UpdateProgress on
        /// every pass.
        /// </summary>
        public void LockQuest(BaseQuest quest)
        {
            quest.OnLockQuest();

            questData.userStory.isDataChanged = true;

            questReader.UpdateQuestData(questList);
            if (OnUpdateStateQuest != null) OnUpdateStateQuest();
        }

        /// <summary>
        /// Returns the quest to InProgress. The base hook leaves endTime unchanged, so the original
        /// deadline still applies.
        /// </summary>
        public void RestartQuest(BaseQuest quest)
        {
            quest.OnRestartQuest();

            questReader.UpdateQuestData(questList);
            if (OnUpdateStateQuest != null) OnUpdateStateQuest();
        }

        /// <summary>
        /// The order is analytics, then the quest's own finalize hook, which pays the award in the
        /// shown subclasses, then removal, the event and finally generation of what follows.
        /// </summary>
        public void FinalizeQuest(BaseQuest quest) {

            GAHelper.Instance.DesignEvent("EndContract_id", quest.id.ToString(), "Win");
            GAHelper.Instance.DesignEvent(string.Format("quest_{0}", quest.Type.ToString()), quest.id.ToString(), "Win");
            quest.OnFinalizeQuest();

            RemoveQuest(quest);

            Extensions.SafeInvoke(OnFinalizeQuest);

            // The configured tutorial quest is recorded as finished and starts the post-tutorial
            // tree instead of its usual successor.
            if (quest.id == GameController.ConfigManager.TutorialConfig.questForTutorial.ID) {
                generator.AddFinishedQuestToData(quest.id, quest.Type);
                generator.GenerateTreeAfterTutorialQuest();
            }
            else {
                generator.GenerateNextTreeQuest(quest.id, quest.Type, QuestState.Finalize);
            }
        }

        /// <summary>
        /// The subclass hook runs before removal, so CraftCarQuest can take cars out of stock while
        /// its template is still in place. The tree then advances with Discard.
        /// </summary>
        public void DiscardQuest(BaseQuest quest) {
            quest.OnDiscardQuest();

            RemoveQuest(quest);

            Extensions.SafeInvoke(OnDiscardQuest);

            generator.GenerateNextTreeQuest(quest.id, quest.Type, QuestState.Discard);
        }

        /// <summary>
        /// Sets InProgress and the deadline, then updates progress at once so a quest whose goal is
        /// already met can complete immediately. Returns the same instance.
        /// </summary>
        public BaseQuest StartQuest(BaseQuest quest) {
            GAHelper.Instance.DesignEvent("AcceptContract_id", quest.id.ToString());
            quest.OnStartQuest();
            quest.UpdateProgress();
            questReader.UpdateQuestData(questList);
            if (OnUpdateStateQuest != null) OnUpdateStateQuest();
            Extensions.SafeInvoke(OnStartQuest);
            return quest;
        }

        /// <summary>
        /// Exposes the live list, not a copy. Changes made through it are not saved and raise no
        /// event.
        /// </summary>
        public List<BaseQuest> QuestList
        {
            get { return questList; }
        }

        /// <summary>
        /// Linear search that returns the first quest with the id, or null if none matches.
        /// </summary>
        public BaseQuest GetQuestByID(int id) {
            foreach (var quest in questList) {
                if (quest.id == id)
                    return quest;
            }
            return null;
        }

        /// <summary>
        /// Plain delegate fields that any caller may assign. The controller invokes them through
        /// Extensions.SafeInvoke.
        /// </summary>
        public System.Action OnStartQuest;
        public System.Action OnDiscardQuest;
        public System.Action OnCompleteQuest;
        public System.Action OnFailQuest;

        private List<BaseQuest> questList;
        public QuestFactory tmpFactory;
        private QuestReader questReader;
        private QuestData questData;
        public QuestGenerator generator;
    }
}
