/*
 * Describes a car-crafting quest target that is met only by the car with one particular ID. Either
 * Generate overload fills carID and tier: one picks a random car up to the tier cap that
 * GenerateLocks returns, the other copies ID, count and tier from generator params. Afterwards
 * CheckCar compares IDs, and the name and icon look the car up in the car-craft config on each
 * call, falling back to an empty string or the base icon.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using LitJson;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public class CarCraftTemplateDataByID : CarCraftTemplateData
    {
        /// <summary>
        /// JsonInclude makes the serializer write this private string, so saved data carries this
        /// class name.
        /// </summary>
        [JsonInclude] private string dataType = "CarCraftTemplateDataByID";
        private const string descriptionToken = "QUEST_CARCRAFT_BYID_DESCRIPTION";

        public int carID;

        public CarCraftTemplateDataByID()
        {
        }

        public override bool CheckCar(OneCar car)
        {
            return car != null && car.ID == carID;
        }

        public override string GetTemplateDataTargetName()
        {
            var car = GameController.ConfigManager.CarCraftConfig.GetCarByID(carID);
            return car != null ? Locale.Locale.Instance.GetLocale(car.GetNameKey()) : string.Empty;
        }

        public override string GetTemplateDataTargetDescription()
        {
            // Format slot {0} receives the localized car name and {1} the tier.
            return string.Format(Locale.Locale.Instance.GetLocale(descriptionToken), GetTemplateDataTargetName(), tier);
        }

        public override int GetOneCarPenalty()
        {
            var award = GameController.ConfigManager.QuestGeneratorConfig.cars.penalties.GetQuestParam(QuestType.CraftCar);
            // Tier is 1-based here, so it must lie between 1 and the list length: tier 3 reads
            // element 2.
            return award.awardPerEssense[tier - 1];
        }

        public override void Generate(BaseQuestTypeParams<int, CarsQuestParams> config, int duration, bool isBlocked)
        {
            int maxTargetTier;
            GenerateLocks(isBlocked, true, out maxTargetTier);

            var car = GameController.ConfigManager.CarCraftConfig.GetRandomCar(maxTargetTier);
            // With no car found, carID and tier keep whatever values they already held.
            if (car == null)
            {
                return;
            }

            carID = car.ID;
            tier = car.tier;
        }

        public void Generate(CarsByIDGeneratorParams t)
        {
            carID = t.ID;
            count = t.count;
            tier = t.tier;
        }

        public override string GetIcon()
        {
            var car = GameController.ConfigManager.CarCraftConfig.GetCarByID(carID);
            return car != null ? car.GetIcon() : base.GetIcon();
        }
    }
}
