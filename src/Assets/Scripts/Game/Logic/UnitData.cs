/*
 * Combines one unit's config and saved data into two GradeParam values, billing time and produced
 * resource, each built from the saved level, a base value, a grade table and a modifier ID. A
 * GradeToLevel event on either of them runs CustomUpgrade once per requested level. Each run
 * raises both saved levels together, charges the next produced-resource price unless it is free,
 * and syncs both params back to the saved levels. Destroy removes the two handlers.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Logic
{
    public class UnitGradableData
    {
        public int ID;

        public GradeParam billingTime { get; private set; }
        public GradeParam producedResource { get; private set; }

        public OneUnitData UnitData;
        public OneUnitParams UnitParam;

        public UnitGradableData(OneUnitParams param)
        {
            UnitData = GameController.UserData.unitsData.GetUnitData(param.ID);
            ID = param.ID;
            UnitParam = param;
            billingTime = new GradeParam(UnitData.billingTimeLevel, GradeLockType.UnitBillingTime, param.baseBillingTime, param.billingTime, ModifierId.UnitBillingTimeModifier, param.ID);
            billingTime.GradeToLevel += BillingTimeOnGradeToLevel;
            producedResource = new GradeParam(UnitData.resourceLevel, GradeLockType.UnitProducedResource, param.BaseProduceResource.count, param.producedResource, ModifierId.UnitProducedResourceModifier, param.ID);
            producedResource.GradeToLevel += ProducedResourceOnGradeToLevel;
        }

        private void ProducedResourceOnGradeToLevel(int count, bool free)
        {
            for (int i = 0; i < count; i++)
            {
                CustomUpgrade(free);
            }
        }

        private void BillingTimeOnGradeToLevel(int count, bool free)
        {
            for (int i = 0; i < count; i++)
            {
                CustomUpgrade(free);
            }
        }

        /// <summary>
        /// The price check runs even when the upgrade is free, and any failed run returns early.
        /// For example, a request for 3 levels with money for only one performs one upgrade.
        /// </summary>
        private void CustomUpgrade(bool free)
        {
            var resource = UnitParam.producedResource.GetByGradeLevel(UnitData.resourceLevel + 1).gradePrice;

            if (UnitData.resourceLevel + 1 > UnitParam.producedResource.GetMaxGrade() ||
                !GameController.ResourceController.CanUseResource(resource))
                return;

            GameController.UserData.unitsData.UpgradeResoursProduces(ID);
            GameController.UserData.unitsData.UpgradeBillingTime(ID);
            if (!free) GameController.ResourceController.UseResource(resource);
            InitGradeParams();
        }


        /// <summary>
        /// If no billing deadline is saved (zero or less), it is set to now plus the billing time.
        /// For example, 1000 plus 60 gives 1060.
        /// </summary>
        public void InitGradeParams()
        {
            billingTime.UpdateLevel(UnitData.billingTimeLevel);
            producedResource.UpdateLevel(UnitData.resourceLevel);

            if (UnitData.currentBillingTime <= 0)
            {
                UnitData.currentBillingTime = GameController.CurrentUnixTime + billingTime.GetValue();
            }
        }

        public void Destroy()
        {
            billingTime.GradeToLevel -= BillingTimeOnGradeToLevel;
            producedResource.GradeToLevel -= ProducedResourceOnGradeToLevel;
        }

    }
}
