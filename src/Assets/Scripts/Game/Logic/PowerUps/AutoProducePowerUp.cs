/*
 * Runs a timed power-up that, while active, adds details of the configured resource type at each
 * produce interval and then goes on cooldown. Four GradeParam values, built from the saved grade
 * level, supply the working, cooldown and produce times and the detail count, and they are
 * re-synced after each grade up. Time is tracked in two ways: Update polls the clock every frame,
 * and UpdateByTime reacts to events queued with the produce controller at timeToNextProduce and
 * timeToEnd. All timers live in the shared saved data, so the state survives reloads.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Grades;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.UserData.Grades;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.PowerUps
{
    public class AutoProducePowerUp : BasePowerUp<AutoProduceGrade,AutoProduceData>, IAutoProducer
    {
        #region Private variables

        private AutoProduceSettings settings;
        
        private GradeParam workingTime;
        private GradeParam cooldownTime;
        
        private GradeParam produceTime;
        private GradeParam detailsCount;
        #endregion
  
        #region Constructors

        public AutoProducePowerUp()
        {
            settings = GameController.ConfigManager.PowerUpsConfigsManager.AutoProduceSettings;
            data = GameController.UserData.powerUpsData.autoProduceData;
            grades = settings.grades;
            
            workingTime = new GradeParam(data.currentGradeLevel, GradeLockType.AutoProduceBoostWorkingTime,
                settings.baseWorkingTime, settings.workingTimes,ModifierId.AutoProduceBoostpWorkingTimeModifier);
            cooldownTime = new GradeParam(data.currentGradeLevel, GradeLockType.AutoProduceBoostCooldownTime,
                settings.baseCooldownTime, settings.cooldownTimes,ModifierId.AutoProduceBoostCooldownTimeModifier);
            produceTime = new GradeParam(data.currentGradeLevel, GradeLockType.AutoProduceBoostProduceTime,
                settings.baseProduceTime, settings.produceTime,ModifierId.AutoProduceBoostProduceTimeModifier);
            detailsCount = new GradeParam(data.currentGradeLevel, GradeLockType.AutoProduceBoosDetailsCount,
                settings.baseDetailsCount, settings.detailsCount,ModifierId.AutoProduceBoostDetailCountModifier);

            // The instance registers with the produce controller when it is created. A session
            // loaded while active re-queues its saved next-produce and end times, so they can
            // still fire without a new Activate.
            GameController.produceController.RegisterProducer(this);
            if (data.isActive)
            {
                GameController.produceController.AddEvent(this,data.timeToNextProduce);
                GameController.produceController.AddEvent(this,data.timeToEnd);
            }
        }
        #endregion
        #region Power Up methods

        public override void Activate()
        {
            int currentTime = GameController.CurrentUnixTime;
            data.isActive = true;
            // Example: at time 1000 with working 60, cooldown 300 and produce 5, the boost ends at
            // 1060, can be reactivated from 1360 and first produces at 1005.
            data.timeToEnd = currentTime + workingTime.GetValue();
            data.timeToActivate = data.timeToEnd + cooldownTime.GetValue();
            data.timeToNextProduce = currentTime + produceTime.GetValue();
            data.Invalidate();
        }

        public override void Update()
        {
            if (!data.isActive) return;
            // TimeToEnd is below zero only after the end second has passed, so at exactly
            // timeToEnd one more produce may still happen here.
            if (TimeToEnd() < 0)
            {
                data.isActive = false;
                data.Invalidate();
                return;
            }   
            if (data.timeToNextProduce <= GameController.CurrentUnixTime)
            {
                // The next produce is counted from now, not from the missed time, so a long pause
                // yields one batch rather than several.
                data.timeToNextProduce = GameController.CurrentUnixTime + produceTime.GetValue();
                GameController.ResourceController.AddResource(settings.baseProduceResource.type,detailsCount.GetValue());
                data.Invalidate();
            }
        }

        public override void GradeUp()
        {
            base.GradeUp();

            int curLevel = data.currentGradeLevel;
            workingTime.UpdateLevel(curLevel);
            cooldownTime.UpdateLevel(curLevel);
            produceTime.UpdateLevel(curLevel);
            detailsCount.UpdateLevel(curLevel);
        }

        public override bool IsAvailable()
        {
            return GameController.GradeController.IsUnlockAll(settings.lockSettings.locks);
        }

        public override string GetName()
        {
            return "AutoProduce";
        }
        #endregion
        #region IAutoProducer methods

        public void UpdateByTime(double time)
        {
            // Acts only when called with the exact queued produce time, and it re-queues the
            // following produce so the chain continues.
            if (Mathf.Abs((float)(time - data.timeToNextProduce)) <= Mathf.Epsilon && data.isActive)
            {
                data.timeToNextProduce = time + produceTime.GetValue();
                GameController.ResourceController.AddResource(settings.baseProduceResource.type ,detailsCount.GetValue());
                GameController.produceController.AddEvent(this, data.timeToNextProduce);
            }
            if (Mathf.Abs((float) (time - data.timeToEnd)) <= Mathf.Epsilon)
            {
                data.isActive = false;
                // Because time equals timeToEnd here, this gives timeToEnd plus cooldown, the same
                // rule Activate uses.
                data.timeToActivate = time + cooldownTime.GetValue();
                data.Invalidate();
            }
        }

        public void AddEvents()
        {
            if (data.isActive)
            {
                GameController.produceController.AddEvent(this,data.timeToNextProduce);
                GameController.produceController.AddEvent(this,data.timeToEnd);
            }
        }
        #endregion
    }
}
