/*
 * Holds the state and timers common to every quest kind, plus the default behaviour that
 * subclasses override. Timers are Unix times taken from GameController.CurrentUnixTime, and -1
 * means no limit: endReadyTime ends the waiting offer, endTime ends the active run and endLockTime
 * is the timer for the locked state. The On... hooks, called by QuestController, move state
 * through Waiting, InProgress, Complete, LockedProgress, Fail and Finalize. GetActualTimer reports
 * whichever timer fits the current state. Trigger, Type, Award and Penalty read through the
 * template, which is null on a quest made with the parameterless constructor.
 */
using System;
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.UserResources;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.Quests.Quests {
    public abstract class BaseQuest {
        public int id = -1;
        public int endTime;
        public int endReadyTime;
        public int endLockTime = -1;

        public QuestState state;
        public BaseTemplate template;

        public bool isBlocker;

        public Action OnQuestStart;

        public int nextVideoAwardIndex;

        /// <summary>
        /// Used by QuestReader, which fills the fields afterwards through Deserialize.
        /// </summary>
        protected BaseQuest() {

        }

        public abstract bool IsComplete();

        /// <summary>
        /// A negative waiting time gives no expiry. Otherwise the offer expires waiting seconds
        /// from now: waiting 600 at time 1000 gives an endReadyTime of 1600.
        /// </summary>
        protected BaseQuest(BaseTemplate template) {
            this.template = template;
            if (template.waiting < 0) {
                endReadyTime = -1;
            }
            else {
                endReadyTime = template.waiting + GameController.CurrentUnixTime;
            }
            state = QuestState.Waiting;
        }

        public virtual void UpdateProgress(object[] parameters = null) {
        }

        /// <summary>
        /// A negative duration gives no deadline. Otherwise a duration of 3600 started at time 2000
        /// gives an endTime of 5600.
        /// </summary>
        public virtual void OnStartQuest() {
            state = QuestState.InProgress;
            if (template.duration < 0) {
                endTime = -1;
            }
            else {
                endTime = GameController.CurrentUnixTime + template.duration;
            }
            PrintDebug();
        }

        /// <summary>
        /// Default values for the target display. Both shown subclasses override most of these
        /// members.
        /// </summary>
        public virtual int GetTemplateDataCount()
        {
            return 2;
        }
        public virtual int GetTemplateDataMaxAmount(int index) {
            return 2;
        }
        public virtual int GetTemplateDataCurrentAmount(int index) {
            return 1;
        }
        public virtual string GetTemplateDataTargetName(int index) {
            return "wheel";
        }
        public virtual string GetTemplateDataTargetHeader(int index) {
            return "wheel";
        }
        public virtual string GetTemplateDataTargetDescription(int index) {
            return "wheel better than ever";
        }
        public virtual object[] GetTemplateDataTargetParams(int index) {
            return new[] {"wheel better than ever"};
        }

        public virtual string GetQuestDescription() {
            return "produce over 100500 details for {0} Banana Factory";
        }

        public virtual string GetQuestPlace() {
            return "Uruguai-city";
        }

        public virtual string GetTemplateDataSpriteForTarget(int index)
        {
            return string.Empty;
        }

        /// <summary>
        /// Restores InProgress without changing endTime.
        /// </summary>
        public virtual void OnRestartQuest() {
            state = QuestState.InProgress;
            PrintDebug();
        }

        public virtual void OnFinalizeQuest() {
            state = QuestState.Finalize;
            PrintDebug();
        }

        public virtual void OnFailQuestByTime() {
            state = QuestState.Fail;
            PrintDebug();
        }

        public virtual int GetCurrentDiscardPrice() {
            return 0;
        }
        public virtual void OnDiscardQuest() {
        }

        public QuestTrigger Trigger { get { return template.trigger; } }
        /// <summary>
        /// The setter ignores writes when template is null, but the getter has no such check.
        /// </summary>
        public UseResource Award
        {
            get { return template.award; }
            set
            {
                if (template != null)
                {
                    template.award = value;
                }
            }
        }
        public UseResource Penalty
        {
            get { return template.penalty; }
            set
            {
                if (template != null)
                {
                    template.penalty = value;
                }
            }
        }

        /// <summary>
        /// Returns an empty string here. The shown subclasses override it to write themselves as
        /// JSON.
        /// </summary>
        public virtual string Serialize() {
            return string.Empty;
        }

        /// <summary>
        /// Fills this existing instance from the JSON string through LitJson's JsonMapper.
        /// </summary>
        public virtual void Deserialize(string serialized) {
            JsonMapper.ToObject(serialized, this);
        }

        public QuestType Type { get { return template.type; } }

        public virtual void PrintDebug() {
        }

        public override string ToString() {
            return string.Format("Quest status: {0}\nQUEST TYPE: {1}\nduration: {2}\nwaiting: {3}\naward: {4}", state, template.type, template.duration, template.waiting, template.award);
        }


        public virtual void OnCompleteQuest() {
            state = QuestState.Complete;
            PrintDebug();
        }

        public virtual string GetQuestShareDescription() {
            return "BASE_QUEST_SHARE_DESCRIPTION";
        }

		public virtual string GetQuestShareLink() {
            return "http://studio.example/";
        }

		public virtual string GetQuestShareImageLink() {
            return "https://images-production.global.ssl.fastly.net/uploads/photos/file/86277/grumpy-cat-worlds-richest-cat.jpg";
        }

		public virtual string GetQuestShareLinkTitle() {
            return "BASE_QUEST_SHARE_TITLE";
        }

        public virtual bool CanShowRewardVideo() {
            return template.isAwardModified;
        }

        /// <summary>
        /// Returns the modifier at index i, or null when the list is missing or too short. With two
        /// modifiers, index 2 returns null.
        /// </summary>
        public Configs.QuestRewardModifyer RewardForVideo(int i)
        {
            if (template.modifyers != null && template.modifyers.Count > i)
                return template.modifyers[i];
            return null;
        }

        public virtual bool CanShowSkipPenaltyVideo() {
            return template.isPenaltySkippable;
        }

        public virtual void OnLockQuest()
        {
            state = QuestState.LockedProgress;
            PrintDebug();
        }

        /// <summary>
        /// Only these states take part in QuestController.CheckQuest, so Waiting quests and ended
        /// quests are skipped.
        /// </summary>
        public bool NeedCheckProgress() {
            return state == QuestState.InProgress ||
                   state == QuestState.Complete ||
                   state == QuestState.LockedProgress;
        }

        /// <summary>
        /// Ended states return -1, which makes LoadedQuestsComparer put them last. A state not
        /// listed here throws.
        /// </summary>
        public int GetActualTimer() {
            switch (state) {
                case QuestState.Waiting:
                    return endReadyTime;
                case QuestState.InProgress:
                    return endTime;
                case QuestState.Complete:
                case QuestState.Fail:
                case QuestState.Finalize:
                case QuestState.Discard:
                case QuestState.Ignore:
                    return -1;
                case QuestState.LockedProgress:
                    return endLockTime;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
