/*
 * Holds press-and-hold grades from JSON together with five base values. ConvertAll derives five
 * single-parameter GradeLists from the grades, with one entry per grade in each list, so all the
 * lists share the grade order and length. Until ConvertAll runs, grades and the five derived lists
 * are null.
 */
using static Assets.Scripts.Game.Logic.Player;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Assets.Scripts.Game.Configs.PowerUps
{
    public class PressHoldSetting
    {
        /// <summary>
        /// Raw grade data and the only grade list kept in JSON; every GradeList below is rebuilt
        /// from it.
        /// </summary>
        [JsonInclude]
        private List<PressHoldGrade>            _grades;
        [JsonIgnore]
        public GradeList<PressHoldGrade>              grades;
        public int              baseWorkingTime;
        public int              baseCooldownTime;
        public int              basePressHoldTime;
        public int              baseDetailsCount;
        public int              baseInterval;
        public OneGrade                 lockSettings;
        [JsonIgnore]
        public GradeList<OneParamGrade>         workingTimes;
        [JsonIgnore]
        public GradeList<OneParamGrade>         cooldownTimes;
        [JsonIgnore]
        public GradeList<OneParamGrade>         pressHoldTimes;
        [JsonIgnore]
        public GradeList<OneParamGrade>         detailsCounts;
        [JsonIgnore]
        public GradeList<OneParamGrade>         intervals;


        public void ConvertAll()
        {
            grades   = new GradeList<PressHoldGrade>(_grades);
            var progress_workingTimes   = new List<OneParamGrade>();
            var progress_cooldownTimes   = new List<OneParamGrade>();
            var progress_pressHoldTimes   = new List<OneParamGrade>();
            var progress_detailsCounts = new List<OneParamGrade>();
            var progress_intervals = new List<OneParamGrade>();
            // Needs a non-null _grades, whose Count drives the loop; an empty list leaves all five
            // source lists empty.
            for (int i = 0; i < _grades.Count; i++)
            {
                // Entry i always matches grade i, so the same index selects the same level in
                // workingTimes, cooldownTimes, pressHoldTimes, detailsCounts and intervals.
                progress_workingTimes.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].workingTime,
                });
                progress_cooldownTimes.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].cooldownTime,
                });
                progress_pressHoldTimes.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].pressHoldTime,
                });
                progress_detailsCounts.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].detailsCount,
                });
                // A grade with interval 2 gives an entry with addToBaseValue 2, while baseInterval
                // stays a separate field.
                progress_intervals.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].interval,
                });
            }
            workingTimes = new GradeList<OneParamGrade>(progress_workingTimes);
            cooldownTimes = new GradeList<OneParamGrade>(progress_cooldownTimes);
            pressHoldTimes = new GradeList<OneParamGrade>(progress_pressHoldTimes);
            detailsCounts = new GradeList<OneParamGrade>(progress_detailsCounts);
            intervals = new GradeList<OneParamGrade>(progress_intervals);
        }
    }
}
