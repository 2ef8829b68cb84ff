/*
 * LocationConfig keeps location grades as a raw list and wraps them in a GradeList when ConvertAll
 * runs; grades stays null before that.
 */
using Assets.Scripts.Game.UserResources;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Assets.Scripts.Game.Configs
{
    public class LocationConfig : BaseConfig
    {
        [JsonInclude]
        public  List<OneParamGrade>                 _grades;
        [JsonIgnore]
        public  GradeList<OneParamGrade>            grades;
        public  int                                 baseUnitCount;
        public  List<GradeLockType>                 windowItems;    // Необходимые гейты, чтобы открылось окно

        /// <summary>
        /// Wraps _grades as it is, without the per-parameter split that the power-up settings use.
        /// </summary>
        public void ConvertAll()
        {
            grades = new GradeList<OneParamGrade>(_grades);
        }
    }
}
