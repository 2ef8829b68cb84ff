/*
 * Holds the shared settings of a quest template: its trigger and type, duration and waiting
 * values, award and penalty resources, and reward modifiers. The two virtual text methods return
 * empty strings here, and subclasses override them.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserResources;
using LitJson;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public class BaseTemplate
    {
        //формально, он не нужен - он вычисляем из типа квеста
        public QuestTrigger trigger;
        public int duration;
        public int waiting;
        public UseResource award;
        public UseResource penalty;
        public QuestType type;
        
        public string description;
        public bool isAwardModified = false;
        public bool isPenaltySkippable;
        public List<QuestRewardModifyer> modifyers;
        
        public BaseTemplate()
        {
        }

        /// <summary>
        /// Sets only the trigger, type and timing values. The award, penalty, description and
        /// modifyers are left unset.
        /// </summary>
        public BaseTemplate(QuestTrigger trigger, QuestType type, int duration, int waiting)
        {
            this.trigger = trigger;
            this.duration = duration;
            this.waiting = waiting;
            this.type = type;
        }

        public virtual string GetTemplateDataTargetName()
        {
            return string.Empty;
        }

        public virtual string GetTeplateDataTargetDescription()
        {
            return string.Empty;
        }
    }
}
