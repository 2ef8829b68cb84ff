/*
 * Holds the once-only boost grades from JSON. ConvertAll wraps them in a GradeList and splits the
 * cooldownTime and detailsCount of each grade into two per-parameter lists, in grade order. Those
 * lists are null until ConvertAll has run.
 */
using static Assets.Scripts.Game.Logic.Player;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Assets.Scripts.Game.Configs.PowerUps
{
    public class OnceOnlyBoostSettings
    {
        [JsonInclude]
        private List<OnceOnlyBoostGrade>        _grades;
        [JsonIgnore]
        public GradeList<OnceOnlyBoostGrade>    grades;
        public int                              baseCooldownTime;
        public int                              baseDetailCount;
        public OneGrade                         lockSettings;
        [JsonIgnore]
        public GradeList<OneParamGrade>         cooldownTimes;
        [JsonIgnore]
        public GradeList<OneParamGrade>         detailsCounts;


        public void ConvertAll()
        {
            grades   = new GradeList<OnceOnlyBoostGrade>(_grades);
            var progress_cooldownTimes   = new List<OneParamGrade>();
            var progress_detailsCounts = new List<OneParamGrade>();
            // Entry i of both lists comes from grade i. A grade with cooldownTime 30 yields an
            // entry with addToBaseValue 30, and baseCooldownTime stays a separate field.
            for (int i = 0; i < _grades.Count; i++)
            {
                progress_cooldownTimes.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].cooldownTime,
                });
                progress_detailsCounts.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].detailsCount,
                });
            }
            cooldownTimes = new GradeList<OneParamGrade>(progress_cooldownTimes);
            detailsCounts = new GradeList<OneParamGrade>(progress_detailsCounts);
        }
    }
}
