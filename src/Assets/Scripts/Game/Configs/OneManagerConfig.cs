/*
 * Config for one manager: per-level OneManagerParams from JSON, a hire price, and templates that
 * turn the ID into icon, name and prefab keys. Convert wraps the levels in a GradeList and copies
 * the priceModifier of each level into a float GradeList. Both stay null until Convert runs, and
 * ManagersConfig.ConvertAll runs it for every manager. The price lookups index grades directly
 * with currentLevel.
 */
using System;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Game.Configs.Grades;

namespace Assets.Scripts.Game.Configs
{
    /// <summary>
    /// One manager level; Convert copies its priceModifier into the priceModifier GradeList.
    /// </summary>
    public class OneManagerParams : OneGrade
    {
        public  float       priceModifier;
    }

    [Dependency(dependencyObjectType = DependencyObjectType.Manager)]
    public class OneManager : IAffectorObject
    {
        [UniqueField]
        public int                          ID;
        [JsonInclude]
        public List<OneManagerParams> grades;
        public OneManagerParams baseValues;

        [JsonIgnore]
        public GradeList<OneParamGradeFloat> priceModifier;

        private GradeList<OneManagerParams>       gradesList;         // Уровни мэнеджера

        public UseResource                  HirePrice;
        [JsonInclude]
        private string                      iconTemplate        = "manager_{0}";
        [JsonInclude]
        private string                      nameTemplate        = "manager_{0}";
        [JsonInclude]
        public  string                      prefabTemplate      = "manager_{0}";
        [JsonInclude]
        private float                       delayAnimationTime  = 6.0f;

        /// <summary>
        /// Builds a new list of the four manager lock types on every read.
        /// </summary>
        [JsonIgnore]
        public List<GradeLockType> AffectedGradeLockTypes
        {
            get
            {
                return new List<GradeLockType>()
                {
                    GradeLockType.ManagerPriceModifier,
                    GradeLockType.ManagerSalary,
                    GradeLockType.ManagerSalaryTime,
                    GradeLockType.ManagerTimeWithoutSalary
                };
            }
        }

        public int GetID()
        {
            return ID;
        }

        /// <summary>
        /// All three default templates are manager_{0}, so ID 3 gives manager_3 for the icon, the
        /// name and the prefab.
        /// </summary>
        public string GetIcon()
        {
            return string.Format(iconTemplate,ID);
        }

        public string GetName()
        {
            return string.Format(nameTemplate, ID);
        }

        public string GetPrefab()
        {
            return string.Format(prefabTemplate, ID);
        }

        public void Convert()
        {
            gradesList      = new GradeList<OneManagerParams>(grades);

            var calcPriceModifier       = new List<OneParamGradeFloat>();

            for (int i = 0; i < grades.Count; i++)
            {
                calcPriceModifier.Add(new OneParamGradeFloat()
                {
                    addToBaseValue = grades[i].priceModifier,
                });
            }
            priceModifier   = new GradeList<OneParamGradeFloat>(calcPriceModifier);
        }

        /// <summary>
        /// True while currentLevel differs from the level count: with 3 grades, levels 0 to 2
        /// return true and level 3 returns false.
        /// </summary>
        public bool HasLevels(int currentLevel)
        {
            return currentLevel != grades.Count;
        }

        /// <summary>
        /// currentLevel must be below grades.Count, or the list index throws
        /// ArgumentOutOfRangeException. Returns only the count of that level's gradePrice.
        /// </summary>
        public int GetPrice(int currentLevel)
        {
            var currentManagerInfo = grades[currentLevel];
            return currentManagerInfo.gradePrice.count;
        } 

        public UseResource GetResourcePrice(int currentLevel)
        {
            var currentManagerInfo = grades[currentLevel];
            return currentManagerInfo.gradePrice;
        }

        /// <summary>
        /// Null until Convert has run.
        /// </summary>
        public GradeList<OneManagerParams> GetGrades()
        {
            return   gradesList;
        }
        [JsonIgnore]
        public float DelayAnimationTime
        {
            get
            {
                return delayAnimationTime;
            }
        }
    }
}
