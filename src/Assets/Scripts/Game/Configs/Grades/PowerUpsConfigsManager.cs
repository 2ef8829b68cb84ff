/*
 * Loads the five power-up settings files through JsonHelper, converting each right after it is
 * loaded, and writes them back to the same config paths. Init must run before the settings are
 * used, because their GradeList fields are only filled by the ConvertAll calls inside it.
 */
using Assets.Scripts.Game.Configs.PowerUps;
using UnityEngine;

namespace Assets.Scripts.Game.Configs.Grades
{
    public class PowerUpsConfigsManager
    {
        public AutoProduceSettings          AutoProduceSettings;
        public TapBoostSettings             TapBoostSettings;
        public UnitBoostSettings            UnitBoostSettings;
        public PressHoldSetting             PressHoldSettings;
        public OnceOnlyBoostSettings        OnceOnlyBoostSettings;

        public void Init()
        {
            // Each ConvertAll follows its own load because the loaded object's JsonIgnore lists
            // are null until then. If a load returned null, the next ConvertAll would throw
            // NullReferenceException.
            AutoProduceSettings  = JsonHelper.LoadJson<AutoProduceSettings>(Constants.ConfigFiles.PowerUps.AutoProduce ,false);
            AutoProduceSettings.ConvertAll();

            TapBoostSettings    = JsonHelper.LoadJson<TapBoostSettings>(Constants.ConfigFiles.PowerUps.TapBoost, false);
            TapBoostSettings.ConvertAll();

            UnitBoostSettings    = JsonHelper.LoadJson<UnitBoostSettings>(Constants.ConfigFiles.PowerUps.UnitBoost, false);
            UnitBoostSettings.ConvertAll();

            OnceOnlyBoostSettings    = JsonHelper.LoadJson<OnceOnlyBoostSettings>(Constants.ConfigFiles.PowerUps.OnceOnlyBoost, false);
            OnceOnlyBoostSettings.ConvertAll();

            PressHoldSettings    = JsonHelper.LoadJson<PressHoldSetting>(Constants.ConfigFiles.PowerUps.PressHold, false);
            PressHoldSettings.ConvertAll();
        }

        /// <summary>
        /// Writes each settings object back to the path it was loaded from, so in-memory changes to
        /// its serialized fields are persisted.
        /// </summary>
        public void Save()
        {
            JsonHelper.WriteJson(AutoProduceSettings, Constants.ConfigFiles.PowerUps.AutoProduce, false);
            JsonHelper.WriteJson(TapBoostSettings, Constants.ConfigFiles.PowerUps.TapBoost, false);
            JsonHelper.WriteJson(UnitBoostSettings, Constants.ConfigFiles.PowerUps.UnitBoost, false);
            JsonHelper.WriteJson(PressHoldSettings, Constants.ConfigFiles.PowerUps.PressHold, false);
            JsonHelper.WriteJson(OnceOnlyBoostSettings, Constants.ConfigFiles.PowerUps.OnceOnlyBoost, false);
        }
    }
}
