/*
 * Turns the auto-produce grades loaded from JSON into GradeList wrappers. ConvertAll wraps the raw
 * grades and splits the four numbers of each grade into separate single-value lists, one per
 * parameter. The JsonIgnore lists stay null until ConvertAll runs, so call it after loading and
 * before reading any of them.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.UserResources;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.Configs.Grades
{
    public class AutoProduceSettings
    {
        [JsonInclude]
        private List<AutoProduceGrade>  _grades;
        [JsonIgnore]
        public GradeList<AutoProduceGrade>       grades;
        public int                      baseWorkingTime;
        public int                      baseCooldownTime;
        public int                      baseProduceTime;
        public int                      baseDetailsCount;
        public UseResource              baseProduceResource;

        [JsonIgnore]
        public GradeList<OneParamGrade>       workingTimes;
        [JsonIgnore]
        public GradeList<OneParamGrade>       cooldownTimes;
        [JsonIgnore]
        public GradeList<OneParamGrade>       produceTime;
        [JsonIgnore]
        public GradeList<OneParamGrade>       detailsCount;

        public OneGrade                 lockSettings;

        public void ConvertAll()
        {
            grades              = new GradeList<AutoProduceGrade>(_grades);

            var progress_workingTimes   = new List<OneParamGrade>();
            var progress_cooldownTimes  = new List<OneParamGrade>();
            var progress_produceTime    = new List<OneParamGrade>();
            var progress_detailsCount   = new List<OneParamGrade>();
            // Entry i of each list comes from grade i, so the four lists keep the order and length
            // of the grades. _grades must be non-null because its Count is read here.
            for (int i = 0; i < _grades.Count; i++)
            {
                // For example, grades with workingTime 5 and 10 give workingTimes entries with
                // addToBaseValue 5 and 10. The base fields above are not added in here.
                progress_workingTimes.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].workingTime,
                });
                progress_cooldownTimes.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].cooldownTime,
                });
                progress_produceTime.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].produceTime,
                });
                progress_detailsCount.Add(new OneParamGrade()
                {
                    addToBaseValue = _grades[i].detailsCount,
                });
            }
            workingTimes = new GradeList<OneParamGrade>(progress_workingTimes);
            cooldownTimes = new GradeList<OneParamGrade>(progress_cooldownTimes);
            produceTime = new GradeList<OneParamGrade>(progress_produceTime);
            detailsCount = new GradeList<OneParamGrade>(progress_detailsCount);

        }
    }
}
