/*
 * Stores per-unit state: hired flag, upgrade levels, billing time and workplace. Lookups find a
 * unit by id and create a record when none exists. The container's dirty flag is set by its own
 * mutators, and NeedSave also folds each unit's own flag into it.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class UnitsData : IUserData
    {
        [JsonIgnore]
        private bool isDataChanged;
        
        public List<OneUnitData> allUnits = new List<OneUnitData>();

        public UnitsData()
        {
        }

        #region IUserData

        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject<UnitsData>(data, this);
        }

        public bool NeedSave()
        {
            for (int i = 0; i < allUnits.Count; i++)
            {
                // The loop does not stop early; it ORs every unit's flag into the container flag.
                isDataChanged = isDataChanged || allUnits[i].isDataChanged;
            }
            return isDataChanged;
        }

        public void MarkAsSaved()
        {
            isDataChanged = false;
        }

        #endregion

        /// <summary>
        /// Raises the billing-time level by one only while it is below the unit config's max grade:
        /// level 3 with a max of 5 becomes 4, while level 5 stays. The loop does not stop at the
        /// first match.
        /// </summary>
        public void UpgradeBillingTime(int id)
        {
            for (int i = 0; i < allUnits.Count; i++)
            {
                if (allUnits[i].Id == id && allUnits[i].billingTimeLevel <
                    GameController.UnitController.GetUnitParamById(id).billingTime.GetMaxGrade())
                {
                    allUnits[i].billingTimeLevel++;
                    isDataChanged = true;
                }
            }
        }

        /// <summary>
        /// Same rule as UpgradeBillingTime, applied to the produced-resource level and its max
        /// grade.
        /// </summary>
        public void UpgradeResoursProduces(int id)
        {
            for (int i = 0; i < allUnits.Count; i++)
            {

                if (allUnits[i].Id == id && allUnits[i].resourceLevel <
                    GameController.UnitController.GetUnitParamById(id).producedResource.GetMaxGrade())
                {
                    allUnits[i].resourceLevel++;
                    isDataChanged = true;
                }
            }
        }

        /// <summary>
        /// Get-or-create: an unknown id appends a new record with default levels of 1 and marks the
        /// data dirty, so a read can cause a save.
        /// </summary>
        public OneUnitData GetUnitData(int id)
        { 
            for (int i = 0; i < allUnits.Count; i++)
            {
                if(allUnits[i].Id == id)
                    return allUnits[i];
            }

            isDataChanged = true;

            OneUnitData element = new OneUnitData() {Id = id};
            allUnits.Add(element);

            return element;
        }

        /// <summary>
        /// Marks an existing unit as hired, or appends a new hired record when the id is unknown.
        /// </summary>
        public void AddHiredUnit(int id)
        {
            for (int i = 0; i < allUnits.Count; i++)
            {
                if (allUnits[i].Id == id)
                {
                    allUnits[i].IsHired = true;
                    isDataChanged = true;
                    return;
                }
            }

            allUnits.Add(new OneUnitData() { Id = id, IsHired = true });
            isDataChanged = true;
        }

        public int HiredUnitCount()
        {
            int count = 0;
            for (int i = 0; i < allUnits.Count; i++)
            {
                if (allUnits[i].IsHired)
                    count ++;
            }
            return count;
        }
    }

    public class OneUnitData
    {
        [JsonIgnore]
        public bool isDataChanged;

        public int Id;
        public bool IsHired;

        public int resourceLevel = 1;
        public int billingTimeLevel = 1;

        public int currentBillingTime;
        public int workplaceID;

        /// <summary>
        /// Raises the level with no max-grade check, unlike the container's upgrade methods, and
        /// flags this unit so that the container's NeedSave picks up the change.
        /// </summary>
        public void UpgradeResource()
        {
            resourceLevel ++;
            isDataChanged = true;
        }

        public void UpgradeBillingTime()
        {
            billingTimeLevel ++;
            isDataChanged = true;
        }
    }
}
