/*
 * Default localization keys for comparison words, click-target texts and time units; config data
 * can replace each of these public fields.
 */
namespace Assets.Scripts.Game.Configs
{
    public class LocaleKeyWordConfig
    {
        public string moreThan         = "MORE_THAN";
        public string lessThan         = "LESS_THAN";
        /// <summary>
        /// with_units and without_units point at two different click-target description keys.
        /// </summary>
        public string with_units       = "QUEST_CLICK_TARGET_DESCRIPTION1";
        public string without_units    = "QUEST_CLICK_TARGET_DESCRIPTION2";
        public string Days             = "TIMINGS_SIMPLE_DAYS";
        public string Hours            = "TIMINGS_SIMPLE_HOURS";
        public string Minutes          = "TIMINGS_SIMPLE_MINUTES";
        public string Seconds          = "TIMINGS_SIMPLE_SECONDS";
    }
}
