/*
 * Shop car settings: base capacity and tier, plus grade tables that JSON fills as private lists
 * and ConvertAll turns into GradeList objects.
 */
using LitJson;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Configs
{
    public class ShopCarsConfig : BaseConfig
    {
        public int baseCapasity;
        public int baseTier;
        [JsonIgnore]
        public GradeList<OneParamGrade> capasityGrades;
        [JsonIgnore]
        public GradeList<OneParamGrade> tierGrades;
        /// <summary>
        /// Run after deserialization; until then the public GradeList fields stay null because the
        /// JSON reader skips them.
        /// </summary>
        public void ConvertAll()
        {
            capasityGrades = new GradeList<OneParamGrade>(_capasityGrades);
            tierGrades = new GradeList<OneParamGrade>(_tierGrades);
        }

        [JsonInclude]
        private List<OneParamGrade> _capasityGrades;
        [JsonInclude]
        private List<OneParamGrade> _tierGrades;
    }
}
