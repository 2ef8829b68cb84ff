/*
 * Timed power-up that only tracks when it is active. It exposes hold time, interval and detail
 * count for the code that handles press-and-hold input. Activation sets an end time followed by a
 * cooldown, and Update clears the active flag once the end has passed. It queues no produce
 * events, so ending relies entirely on Update polling. Five GradeParam values come from the saved
 * grade level and are re-synced on grade up.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Grades;
using Assets.Scripts.Game.Configs.PowerUps;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.UserData.PowerUps;

namespace Assets.Scripts.Game.Logic.PowerUps
{
    public class PressHoldPowerUp:BasePowerUp<PressHoldGrade,PressHoldData>
    {
        private PressHoldSetting settings;
        
        private GradeParam workingTime;
        private GradeParam cooldownTime;
        
        private GradeParam pressHoldTime;
        private GradeParam detailsCount;
        private GradeParam interval;
        
        public PressHoldPowerUp()
        {
            settings = GameController.ConfigManager.PowerUpsConfigsManager.PressHoldSettings;
            data = GameController.UserData.powerUpsData.pressHoldData;
            grades = settings.grades;
            
            workingTime = new GradeParam(data.currentGradeLevel, GradeLockType.PressHoldPowerUpWorkingTime,
                settings.baseWorkingTime, settings.workingTimes,ModifierId.PressHoldPowerUpWorkingTimeModifier);
            cooldownTime = new GradeParam(data.currentGradeLevel, GradeLockType.PressHoldPowerUpCooldownTime,
                settings.baseCooldownTime, settings.cooldownTimes,ModifierId.PressHoldPowerUpCooldownTimeModifier);
            
            pressHoldTime = new GradeParam(data.currentGradeLevel, GradeLockType.PressHoldPowerUpPressHoldTime,
                settings.basePressHoldTime, settings.pressHoldTimes,ModifierId.PressHoldPowerUpPressHoldTimeModifier);
            detailsCount = new GradeParam(data.currentGradeLevel, GradeLockType.PressHoldPowerUpDetailsCount,
                settings.baseDetailsCount, settings.detailsCounts,ModifierId.PressHoldPowerUpDetailsCountModifier);
            interval = new GradeParam(data.currentGradeLevel, GradeLockType.PressHoldPowerUpInterval,
                settings.baseInterval, settings.intervals,ModifierId.PressHoldPowerUpIntervalModifier);
        }
        
        public override void Activate()
        {
            data.isActive = true;
            // Example: at time 500 with working 30 and cooldown 120, it ends at 530 and can be
            // reused from 650.
            data.timeToEnd = GameController.CurrentUnixTime + workingTime.GetValue();
            data.timeToActivate = data.timeToEnd + cooldownTime.GetValue();
            data.Invalidate();
        }

        public override void Update()
        {
            if (!data.isActive) return;
            // The test is strictly below zero, so the power-up stays active through the end second
            // itself.
            if (TimeToEnd() < 0)
            {
                data.isActive = false;
                data.Invalidate();
                return;
            }
        }
        
        public override void GradeUp()
        {
            base.GradeUp();

            int curLevel = data.currentGradeLevel;
            
            // All five params must be updated here, or the getters would keep returning values for
            // the previous grade.
            workingTime.UpdateLevel(curLevel);
            cooldownTime.UpdateLevel(curLevel);
            
            pressHoldTime.UpdateLevel(curLevel);
            detailsCount.UpdateLevel(curLevel);
            interval.UpdateLevel(curLevel);
        }

        public override bool IsAvailable()
        {
            // There is no null check, so lockSettings must be present in the config.
            return GameController.GradeController.IsUnlockAll(settings.lockSettings.locks);;
        }

        public override string GetName()
        {
            return "PressHold";
        }

        public float GetHoldTime()
        {
            // These getters return the current param values whether or not the power-up is active,
            // and callers decide whether to use them.
            return pressHoldTime.GetValue();
        }

        public float GetInterval()
        {
            return interval.GetValue();
        }

        public int GetDetails()
        {
            return detailsCount.GetValue();
        }
        
    }
}
