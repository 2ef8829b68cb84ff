/*
 * Holds unit-boost grades and base values from JSON. ConvertAll wraps the grades in a GradeList
 * and copies the working time, cooldown, multiplier and incrementer of each grade into four
 * per-parameter lists. Those derived lists are null until ConvertAll has run.
 */
using static Assets.Scripts.Game.Logic.Player;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Assets.Scripts.Game.Configs.PowerUps
{
    public class UnitBoostSettings
    {
        [JsonInclude]
        private List<UnitBoostGrade>            _grades;
        [JsonIgnore]
        public GradeList<UnitBoostGrade>              grades;
        public int              baseWorkingTime;
        public int              baseCooldownTime;
        public int              baseMultiplier;
        public int              baseIncrement;
        public OneGrade                 lockSettings;
        [JsonIgnore]
        public GradeList<OneParamGrade>         workingTimes;
        [JsonIgnore]
        public GradeList<OneParamGrade>         cooldownTimes;
        [JsonIgnore]
        public GradeList<OneParamGrade>         multipliers;
        [JsonIgnore]
        public GradeList<OneParamGrade>         increments;

        public void ConvertAll()
        {
            grades   = new GradeList<UnitBoostGrade>(_grades);

            var progress_workingTimes   = new List<OneParamGrade>();
            var progress_cooldownTimes  = new List<OneParamGrade>();
            var progress_multipliers    = new List<OneParamGrade>();
            var progress_increments     = new List<OneParamGrade>();

            // _grades must be non-null. Entry i of every list comes from grade i, so one index
            // picks the same level in all four lists.
            for (int i = 0; i < _grades.Count; i++)
            {
                progress_workingTimes.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].workingTime,
                });
                progress_cooldownTimes.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].cooldownTime,
                });
                // A grade with multiplier 3 adds an entry whose addToBaseValue is 3.
                progress_multipliers.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].multiplier,
                });
                // The grade field incrementer is copied unchanged into the list named increments.
                progress_increments.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].incrementer,
                });
            }
            workingTimes = new GradeList<OneParamGrade>(progress_workingTimes);
            cooldownTimes = new GradeList<OneParamGrade>(progress_cooldownTimes);
            multipliers = new GradeList<OneParamGrade>(progress_multipliers);
            increments = new GradeList<OneParamGrade>(progress_increments);
        }
    }
}
