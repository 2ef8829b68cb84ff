/*
 * Per-unit settings read from JSON, plus offline income params and a timed random drop of custom
 * resources. Graded values come in as raw lists (_producedResource, _billingTime) and are wrapped
 * into GradeList objects by ConvertAll. That call must run after loading and before
 * producedResource or billingTime is read, or those fields stay null. Names, icons and prefabs
 * come from private templates formatted with the unit ID. Each drop entry keeps its own timer,
 * which TryDropCustomResource moves forward on each call.
 */
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Configs
{
    public class UnitsSettings : BaseConfig
    {
        public List<OneUnitParams> UnitParams;
        public float delayAnimationTime;
        public UnitsOfflineParams unitsOfflineParams;
    }

    public class UnitsOfflineParams
    {
        public List<int> maxOfflineDetailsPerGarage;
        public float minRandomCorrection;
        public float maxRandomCorrection;
    }
    [Dependency(dependencyObjectType = DependencyObjectType.Unit)]
    public class OneUnitParams : IAffectorObject
    {
        [UniqueField]
        public int ID;

        public OneGradeLock HireLockParam;
        public UseResource firePrice;
        public UseResource hirePrice;

        public int baseBillingTime;

        public UseResource BaseProduceResource;
        public List<OneCustomResourceDropUnitParams> customResourceUnitDrops;

        [LitJson.JsonInclude]
        private string iconTemplate = "unit_{0}";
        [LitJson.JsonInclude]
        private string nameTemplate = "unit_{0}";
        [LitJson.JsonInclude]
        private string prefabTempalte = "unit_{0}";
        [LitJson.JsonIgnore]
        public List<GradeLockType> AffectedGradeLockTypes
        {
            get
            {
                return new List<GradeLockType>()
                {
                     GradeLockType.UnitBillingTime,
                     GradeLockType.UnitSalary,
                     GradeLockType.UnitSalaryTime,
                     GradeLockType.UnitProducedResource,
                    
                };
            }
        }

        [LitJson.JsonInclude]
        public List<OneParamGrade> _producedResource;

        /// <summary>
        /// Filled only by ConvertAll from _producedResource; JSON never writes it.
        /// </summary>
        [LitJson.JsonIgnore]
        public GradeList<OneParamGrade> producedResource;

        [LitJson.JsonInclude]
        public List<OneParamGrade> _billingTime;

        [LitJson.JsonIgnore]
        public GradeList<OneParamGrade> billingTime;

        public PriceModifyer produceModifier;

        /// <summary>
        /// Replaces both GradeLists on each call, so calling it again after editing the raw lists
        /// rebuilds them.
        /// </summary>
        public void ConvertAll()
        {
            producedResource = new GradeList<OneParamGrade>(_producedResource);
            billingTime = new GradeList<OneParamGrade>(_billingTime);
        }

        public int GetID()
        {
            return ID;
        }

        public string GetName()
        {
            return string.Format(nameTemplate, ID);
        }

        public string GetIconName()
        {
            return string.Format(iconTemplate, ID);
        }

        public string GetPrefabName()
        {
            return string.Format(prefabTempalte, ID);
        }
    }

    public class OneCustomResourceDropUnitParams : GradeDependency
    {
        [CustomResource]
        public int ID;
        public CustomResourceType type;
        public float chance;
        public float timeDropinterval;

        /// <summary>
        /// Seconds built up since the last roll; each config instance has its own timer.
        /// </summary>
        private float currentDropTime;

        /// <summary>
        /// Meant to be called once per frame: it adds Time.deltaTime and rolls only when the sum
        /// reaches timeDropinterval. It then sets the timer to 0, dropping any extra time. With an
        /// interval of 2 and 0.5 s frames, the fourth call rolls, and a chance of 0.25 gives a drop
        /// about one roll in four. A chance of 1 or more always succeeds on a roll.
        /// </summary>
        public bool TryDropCustomResource()
        {
            currentDropTime += Time.deltaTime;
            if (currentDropTime >= timeDropinterval)
            {
                currentDropTime = 0;

                float randomValue = UnityEngine.Random.Range(0f, 1f);

                return randomValue <= chance;
            }

            return false;
        }
    }
}
