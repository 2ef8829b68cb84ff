/*
 * Describes which cars a car-craft quest target accepts, and how that target is shown and
 * penalized. The abstract base holds count and tier and computes a tier cap from the grade system.
 * CarCraftTemplateDataAny accepts any car of a given tier, or any car at all when tier is 0 or
 * less. It is set up through its own Generate overload, since its config-based Generate does
 * nothing.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public abstract class CarCraftTemplateData
    {
        public int count = 1;
        public int tier = 1;

        protected CarCraftTemplateData()
        {
        }

        /// <summary>
        /// The cap starts at the tier unlocked by the grade system. For a blocked quest that needs
        /// a lock block, it is raised by one while still below maxTierCount: unlocked 2 with max 5
        /// gives 3.
        /// </summary>
        protected void GenerateLocks(bool isBlocked, bool needLockBlock, out int maxTargetTier)
        {
            maxTargetTier = GameController.GradeController.GetValueByType(GradeLockType.CarCraftAvailableTier);
            if (isBlocked)
            {
                if (maxTargetTier < GameController.ConfigManager.GeneralSettings.maxTierCount && needLockBlock)
                {
                    maxTargetTier++;
                }

                if (maxTargetTier > GameController.ConfigManager.GeneralSettings.maxTierCount)
                {
                    Debug.LogError("Something happend with maxTierCount!");
                }
            }

            Debug.LogErrorFormat("Max tier: {0}", maxTargetTier);
        }

        public abstract bool CheckCar(OneCar car);

        public abstract string GetTemplateDataTargetName();
        public abstract string GetTemplateDataTargetDescription();
        public abstract int GetOneCarPenalty();

        public abstract void Generate(BaseQuestTypeParams<int, CarsQuestParams> config, int duration, bool isBlocked);

        public virtual string GetIcon()
        {
            return GameController.ConfigManager.QuestGeneratorConfig.GetTargetIcon(QuestTargetIconType.CraftCar, tier);
        }
    }

    public class CarCraftTemplateDataAny : CarCraftTemplateData
    {
        [JsonInclude] private string dataType = "CarCraftTemplateDataAny";
        private const string tierDescriptionToken = "QUEST_CARCRAFT_ANY_DESCRIPTION";
        private const string notierDescriptionToken = "QUEST_CARCRAFT_ANY_DESCRIPTION_NOTIER";

        public CarCraftTemplateDataAny()
        {
        }

        /// <summary>
        /// Tier 0 or less accepts every car; otherwise the car's tier must match exactly.
        /// </summary>
        public override bool CheckCar(OneCar car)
        {
            if (tier > 0)
            {
                return car.tier == tier;
            }

            return true;
        }
        
        public override string GetTemplateDataTargetName()
        {
            return string.Empty;
        }

        public override string GetTemplateDataTargetDescription()
        {
            if (tier > 0)
            {
                return string.Format(Locale.Locale.Instance.GetLocale(tierDescriptionToken), tier);
            }

            return Locale.Locale.Instance.GetLocale(notierDescriptionToken);
        }

        /// <summary>
        /// Looks up the per-tier penalty array at index tier - 1. A tier of 0 or less uses tier 3,
        /// so index 2.
        /// </summary>
        public override int GetOneCarPenalty()
        {
            var useTier = tier;
            if (useTier <= 0)
            {
                useTier = 3;
            }
            
            var configs = GameController.ConfigManager.QuestGeneratorConfig.cars;
            var award = configs.penalties.GetQuestParam(QuestType.CraftCar);
            return award.awardPerEssense[useTier - 1];
        }

        public override void Generate(BaseQuestTypeParams<int, CarsQuestParams> config, int duration, bool isBlocked)
        {
        }


        /// <summary>
        /// Copies count and tier from the any-car generator params.
        /// </summary>
        public void Generate(CarsAnyGeneratorParams t)
        {
            count = t.count;
            tier = t.tier;
        }

        /// <summary>
        /// Always uses the any-car icon at tier 1, whatever the target's tier.
        /// </summary>
        public override string GetIcon()
        {
            return GameController.ConfigManager.QuestGeneratorConfig.GetTargetIcon(QuestTargetIconType.CraftAnyCar, 1);
        }
    }
}
