/*
 * Holds the graded price modifier for one manager, built from that manager's saved level and its
 * config values. The constructor makes sure a saved record exists for the ID, adding one and
 * invalidating the data if there is none. A grade-up, whether called directly or through the
 * modifier's GradeToLevel event, raises the saved level by one and pushes it into the modifier.
 */
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.UserData;

namespace Assets.Scripts.Game
{
    class OneManagerGradableParams
    {
        public GradeParamFloat priceModifier;
        public int ID;

        /// <summary>
        /// Reads GameController.UserData and ConfigManager directly, so both must be ready; the ID
        /// must exist in the managers config.
        /// </summary>
        public OneManagerGradableParams(int ID)
        {
            this.ID = ID;

            ManagersData managers = GameController.UserData.managers;
            OneManagerData managerData = managers.managersData.FirstOrDefault(manager => manager.ID == ID);

            if (managerData == null)
            {
                OneManagerData newData = new OneManagerData()
                {
                    ID = ID
                };
                managerData = newData;
                managers.managersData.Add(newData);
                managers.Invalidate();
            }

            ManagersConfig managersConfig = GameController.ConfigManager.ManagersConfig;
            OneManager managerSettings = managersConfig.managers.FirstOrDefault(manager => manager.ID == ID);

            priceModifier = new GradeParamFloat(managerData.levelPriceModifier,
                                                GradeLockType.ManagerPriceModifier,
                                                managerSettings.baseValues.priceModifier,
                                                managerSettings.priceModifier,
                                                ModifierId.ManagerPriceModifier,
                                                ID);
            priceModifier.GradeToLevel += PriceModifierOnGradeToLevel;
        }

        /// <summary>
        /// Runs count single grade-ups, so a count of 3 raises the level by 3.
        /// </summary>
        private void PriceModifierOnGradeToLevel(int count, bool free)
        {
            for (int i = 0; i < count; i++)
            {
                GradeUp();
            }
        }

        /// <summary>
        /// Raises the level on the record of the manager active in ManagerController, not on one
        /// found by this instance's ID, so the two agree only for the active manager's params.
        /// </summary>
        public void GradeUp()
        {
            OneManagerData managerData = GameController.ManagerController.currentManagerData;
            managerData.levelPriceModifier++;
            priceModifier.UpdateLevel(managerData.levelPriceModifier);
            GameController.UserData.managers.Invalidate();
        }

        private void Destroy()
        {
            priceModifier.GradeToLevel -= PriceModifierOnGradeToLevel;
        }
    }
}
