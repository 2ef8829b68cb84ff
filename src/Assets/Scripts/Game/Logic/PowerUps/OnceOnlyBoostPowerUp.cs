/*
 * Gives an instant lump of details on activation and then only waits out a cooldown, so it never
 * enters an active period. Its detail count and cooldown come from GradeParam values tied to the
 * saved grade level, and both are re-synced on grade up.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Grades;
using Assets.Scripts.Game.Configs.PowerUps;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Logic.PowerUps
{
    public class OnceOnlyBoostPowerUp:BasePowerUp<OnceOnlyBoostGrade,OnceOnlyBoostData>
    {
        private OnceOnlyBoostSettings settings;
        private GradeParam cooldownTime;
        private GradeParam detailCount;
        
        public OnceOnlyBoostPowerUp()
        {
            data = GameController.UserData.powerUpsData.onceOnlyBoostData;
            settings = GameController.ConfigManager.PowerUpsConfigsManager.OnceOnlyBoostSettings;
            grades = settings.grades;
            detailCount = new GradeParam(data.currentGradeLevel, GradeLockType.OnceOnlyBoostDetail,
                settings.baseDetailCount,
                settings.detailsCounts, ModifierId.OnceOnlyBoostDetailModifier);
            cooldownTime = new GradeParam(data.currentGradeLevel, GradeLockType.OnceOnlyBoostCooldownTime,
                settings.baseCooldownTime, settings.cooldownTimes, ModifierId.OnceOnlyBoostCooldownTimeModifier);
        }

        public override void Activate()
        {
            // The details are granted in full at activation, using the current grade's count.
            GameController.ResourceController.AddResource(TypeResources.Details, detailCount.GetValue());
            // isActive stays false, so CanActivate depends only on timeToActivate, and CanGradeUp
            // is never blocked by activity.
            data.isActive = false;
            // Example: at time 1000 with a cooldown of 600, the next activation opens at 1600.
            data.timeToActivate = GameController.CurrentUnixTime+cooldownTime.GetValue();
            data.Invalidate();
        }
        
        /// <summary>
        /// Nothing runs over time, so there is no per-frame work.
        /// </summary>
        public override void Update()
        {
            
        }
        
        public override void GradeUp()
        {
            base.GradeUp();
            
            int curLvl = data.currentGradeLevel;
            detailCount.UpdateLevel(curLvl);
            cooldownTime.UpdateLevel(curLvl);
        }

        public override bool IsAvailable()
        {
            // Without lock settings, the power-up is always available.
            if (settings.lockSettings == null) return true;
            return GameController.GradeController.IsUnlockAll(settings.lockSettings.locks);
        }

        public override string GetName()
        {
            return "OnceOnlyBoost";
        }
        
        
    }
}
