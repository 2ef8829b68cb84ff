/*
 * Timed boost that, while active, transforms a details increment by a graded multiplier and
 * addend. Activate sets the end and cooldown times, Update clears the active flag after the end
 * passes, and ProcessIncremet applies the boost only while active. The four GradeParam values
 * follow the saved grade level and are re-synced on grade up.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Grades;
using Assets.Scripts.Game.Configs.PowerUps;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.UserData.PowerUps;

namespace Assets.Scripts.Game.Logic.PowerUps
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly.
    /// </summary>
    class TapBoostPowerUp:BasePowerUp<TapBoostGrade,TapBoostData>
    {
        
        private TapBoostSettings settings;
        
        private GradeParam workingTime;
        private GradeParam cooldownTime;
        private GradeParam multiplier;
        private GradeParam increment;

        public TapBoostPowerUp()
        {
            settings = GameController.ConfigManager.PowerUpsConfigsManager.TapBoostSettings;
            data = GameController.UserData.powerUpsData.tapBoostData;

            workingTime = new GradeParam(data.currentGradeLevel, GradeLockType.TapBoostWorkingTime, settings.baseWorkingTime,
                settings.workingTimes,ModifierId.TapBoostpWorkingTimeModifier);
            cooldownTime = new GradeParam(data.currentGradeLevel, GradeLockType.TapBoostCooldownTime, settings.baseCooldownTime
                ,settings.cooldownTimes, ModifierId.TapBoostCooldownTimeModifier);
            multiplier = new GradeParam(data.currentGradeLevel, GradeLockType.TapBoostModifier, settings.baseMultiplier,
                settings.multipliers,ModifierId.TapBoostMultiplierModifier);
            increment = new GradeParam(data.currentGradeLevel, GradeLockType.TapBoostIncrement, settings.baseIncrement,
                settings.increments,ModifierId.TapBoostIncrementModifier);
            // grades is assigned last, and CanGradeUp treats a null list as not upgradable.
            grades = settings.grades;
        }

        public override void Activate()
        {
            data.isActive = true;
            // The end time and the start of the cooldown are fixed at activation from the current
            // grade's values.
            data.timeToEnd = GameController.CurrentUnixTime + workingTime.GetValue();
            data.timeToActivate = data.timeToEnd + cooldownTime.GetValue();
            data.Invalidate();
        }

        public override void Update()
        {
            if (!data.isActive) return;
            // Once TimeToEnd drops below zero the flag is cleared, and timeToActivate was already
            // set at activation.
            if (TimeToEnd() < 0)
            {
                data.isActive = false;
                data.Invalidate();
            }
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
        
        public override bool IsAvailable()
        {
            // No lock settings means the boost is always available.
            if (settings.lockSettings == null) return true;
            return GameController.GradeController.IsUnlockAll(settings.lockSettings.locks);
        }

        public override string GetName() {
            return "TapBoost";
        }

        public int ProcessIncremet(int detailsIncrement)
        {
            if (!data.isActive)
                return detailsIncrement;
            // Example: increment 3 with multiplier 2 and addend 1 gives 3 * 2 + 1 = 7. When
            // inactive, 3 is returned unchanged.
            return detailsIncrement * multiplier.GetValue() + increment.GetValue();
        }
    }
}
