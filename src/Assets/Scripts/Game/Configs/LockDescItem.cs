/*
 * Derives localization and icon keys for one lock by formatting its GradeLockType name into
 * templates that data may override. The computed properties are marked JsonIgnore, so only the
 * templates and flags are serialized.
 */
using LitJson;

namespace Assets.Scripts.Game.Configs
{
    public class LockDescItem
    {
        public GradeLockType type;
        public bool      needLevelInDesk;
        [JsonInclude]
        private string   lockNameTemplate   = "{0}_NAME";
        [JsonInclude]
        private string   descKeyTemplate    = "{0}_DESC";
        [JsonInclude]
        private string   descExternalKeyTemplate    = "{0}_EXTERNAL";
        [JsonInclude]
        private string   iconTemplate       = "{0}_icon";

        /// <summary>
        /// Formatting an enum writes its member name, so type ManagerSalary gives
        /// ManagerSalary_NAME, ManagerSalary_DESC, ManagerSalary_EXTERNAL and ManagerSalary_icon
        /// with the four default templates.
        /// </summary>
        [JsonIgnore]
        public string lockName
        {
            get
            {
                return string.Format(lockNameTemplate, type);
            }
        }

        [JsonIgnore]
        public string descKey
        {
            get { return string.Format(descKeyTemplate, type); }
        }

        [JsonIgnore]
        public string externalDesc
        {
            get { return string.Format(descExternalKeyTemplate, type); }
        }

        [JsonIgnore]
        public string icon
        {
            get
            {
                return string.Format(iconTemplate, type);
            }
        }
    }
}
