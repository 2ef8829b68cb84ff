/*
 * Configuration for craft places, with one OnePlaceConfig per CustomResourceType and a table of
 * time intervals that set the skip cost. Both lookups are linear scans where the first match wins
 * and null means nothing matched. As in CarCraftConfig, OnePlaceConfig keeps raw grade lists from
 * JSON, and its GradeList fields stay null until ConvertAll runs.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.UserResources;
using Game.Utils;
using LitJson;

namespace Assets.Scripts.Game.Configs.Craft
{
    public class CraftPlaceConfig
    {
        public List<OnePlaceConfig> placeConfigs;

        public List<SkipInterval> skipIntervals;

        /// <summary>
        /// Returns the first entry with this type, so a duplicate type in the config is never
        /// reached. Returns null when no entry has the type.
        /// </summary>
        public OnePlaceConfig GetConfig(CustomResourceType type)
        {
            for (int i = 0; i < placeConfigs.Count; i++)
            {
                if (placeConfigs[i].type == type)
                {
                    return placeConfigs[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Both bounds are inclusive, so intervals that share a boundary favour the earlier one.
        /// For example, with [0,60] and [60,300], a diffTime of 60 returns the first. A diffTime
        /// outside every interval returns null.
        /// </summary>
        public SkipInterval GetSkipItem(int diffTime)
        {
            for (int i = 0; i < skipIntervals.Count; i++)
            {
                if (skipIntervals[i].timeMax >= diffTime && skipIntervals[i].timeMin <= diffTime)
                {
                    return skipIntervals[i];
                }
            }

            return null;
        }
    }

    public class OnePlaceConfig
    {
        public CustomResourceType type;
        public int modifyTime;
        public int modifyPrice;

        public int baseSize = 1;
        public int startTearLevel = 1;
        
        /// <summary>
        /// Raw lists from JSON. ConvertAll wraps _tearGrades into tierGrades and each other list
        /// into its like-named GradeList.
        /// </summary>
        [JsonInclude]
        public List<OneParamGrade> _tearGrades;

        [JsonIgnore]
        public GradeList<OneParamGrade> tierGrades;

        [JsonInclude]
        public List<OneParamGrade> _sizeGrades;

        [JsonIgnore]
        public GradeList<OneParamGrade> sizeGrades;

        [JsonInclude]
        public List<OneParamGrade> _timeGrades;

        [JsonIgnore]
        public GradeList<OneParamGrade> timeGrades;

        [JsonInclude]
        public List<OneParamGrade> _priceGrades;

        [JsonIgnore]
        public GradeList<OneParamGrade> priceGrades;

        /// <summary>
        /// Must run after deserialization; until then all four GradeList fields are null.
        /// </summary>
        public void ConvertAll()
        {
            sizeGrades = new GradeList<OneParamGrade>(_sizeGrades);
            tierGrades = new GradeList<OneParamGrade>(_tearGrades);
            priceGrades = new GradeList<OneParamGrade>(_priceGrades);
            timeGrades = new GradeList<OneParamGrade>(_timeGrades);
        }
    }

    public class SkipInterval
    {
        public int timeMax;
        public int timeMin;
        public int skipPrice;
        public bool useVideo;
        public UseResource price;
    }

    public class LocaleDtetailTtx
    {
        public DetailTTXType type;
        public string localeKey;
    }

    public class LocaleDetailType
    {
        public CustomResourceType type;
        public string localeKey;
    }
}
