/*
 * Player-wide settings read from JSON. ConvertAll wraps the raw _unitsCount and _details lists in
 * GradeLists, which stay null until it runs.
 */
using System.Collections.Generic;
using LitJson;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Configs
{
    public class PlayerSettings : BaseConfig
    {
        public UseResource                          baseResPerClick;
        public int                                  baseUnitCount;
        public float                                idlePlayerTime;
        [JsonInclude]
        private List<OneParamGrade>                 _details;
        [JsonIgnore]
        public GradeList<OneParamGrade>             details;
        
        [JsonInclude]
        private List<OneParamGrade>                 _unitsCount;
        [JsonIgnore]
        public GradeList<OneParamGrade>             unitsCount;
        /// <summary>
        /// Each drop entry keeps its own timers, so these objects carry state across frames once
        /// ProceedCurrentSpeed is called on them.
        /// </summary>
        public List<OneCustomResourceDropParams>    customResourceDrops;
        public List<TypeResources> resources; 

        public void ConvertAll()
        {
            unitsCount  = new GradeList<OneParamGrade>(_unitsCount);
            details     = new GradeList<OneParamGrade>(_details);
        }
    }
}
