/*
 * Timed boost that multiplies and offsets a details increment while active, like the tap boost,
 * but it also takes part in the produce controller's timed events. Only the end time is queued, so
 * UpdateByTime handles just expiry, while Update also polls the clock every frame; either path
 * clears the active flag. The constructor re-queues the end event for a boost saved as active, and
 * AddEvents does the same on demand.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Grades;
using Assets.Scripts.Game.Configs.PowerUps;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.UserData.PowerUps;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.PowerUps
{
    public class UnitBoostPowerUp: BasePowerUp<UnitBoostGrade,UnitBoostData>,IAutoProducer
    {
        private UnitBoostSettings settings;
        private GradeParam workingTime;
        private GradeParam cooldownTime;
        private GradeParam multiplier;
        private GradeParam increment;

        public UnitBoostPowerUp()
        {
            settings = GameController.ConfigManager.PowerUpsConfigsManager.UnitBoostSettings;
            data = GameController.UserData.powerUpsData.unitBoostData;
            grades = settings.grades;
            workingTime = new GradeParam(data.currentGradeLevel, GradeLockType.UnitBoostWorkingTime, settings.baseWorkingTime,
                settings.workingTimes,ModifierId.UnitBoostpWorkingTimeModifier);
            cooldownTime = new GradeParam(data.currentGradeLevel, GradeLockType.UnitBoostCooldownTime, settings.baseCooldownTime
                ,settings.cooldownTimes, ModifierId.UnitBoostCooldownTimeModifier);
            multiplier = new GradeParam(data.currentGradeLevel, GradeLockType.UnitBoostModifier, settings.baseMultiplier,
                settings.multipliers,ModifierId.UnitBoostMultiplierModifier);
            increment = new GradeParam(data.currentGradeLevel, GradeLockType.UnitBoostIncrement, settings.baseIncrement,
                settings.increments,ModifierId.UnitBoostIncrementModifier);
            
            if (data.isActive)
            {
                // Restores the pending end event after a reload, so expiry still fires at the
                // saved time.
                GameController.produceController.AddEvent(this,data.timeToEnd);
            }
        }

        public override void Activate()
        {
            data.isActive = true;
            // Example: at 2000 with working 45 and cooldown 300, it ends at 2045 and reopens at
            // 2345.
            data.timeToEnd = GameController.CurrentUnixTime + workingTime.GetValue();
            data.timeToActivate = data.timeToEnd + cooldownTime.GetValue();
            data.Invalidate();
        }

        public override void GradeUp()
        {
            base.GradeUp();

            int curLevel = data.currentGradeLevel;
            workingTime.UpdateLevel(curLevel);
            cooldownTime.UpdateLevel(curLevel);
            multiplier.UpdateLevel(curLevel);
            increment.UpdateLevel(curLevel);
        }

        public override void Update()
        {
            if (!data.isActive) return;
            // The test is strict, so at exactly timeToEnd the boost is still active for this
            // frame.
            if (TimeToEnd() < 0)
            {
                data.isActive = false;
                data.Invalidate();
            }
        }

        public override bool IsAvailable()
        {
            if (settings.lockSettings == null) return true;
            return GameController.GradeController.IsUnlockAll(settings.lockSettings.locks);
        }

        public override string GetName()
        {
            return "UnitBoost";
        }

        public int ProcessIncrement(int detailsIncrement)
        {
            if (!data.isActive)
                return detailsIncrement;
            // Example: increment 4 with multiplier 3 and addend 2 gives 14. When inactive, 4 is
            // returned.
            return detailsIncrement * multiplier.GetValue() + increment.GetValue();
        }
        
        public void UpdateByTime(double time)
        {
            // Acts only when called with the stored end time, and any other queued time is
            // ignored.
            if (Mathf.Abs((float)(time - data.timeToEnd)) <= Mathf.Epsilon)
            {
                data.isActive = false;
                // Because time equals timeToEnd here, this is timeToEnd plus cooldown, matching
                // Activate.
                data.timeToActivate = time + cooldownTime.GetValue();
                data.Invalidate();
            }
        }

        public void AddEvents()
        {
            // Only an active boost has a pending end to queue.
            if (data.isActive)
            {
                GameController.produceController.AddEvent(this,data.timeToEnd);
            }
        }
    }
}
