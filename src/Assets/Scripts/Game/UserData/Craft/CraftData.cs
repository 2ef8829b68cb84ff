/*
 * Persisted craft-place data: one OnePlaceData of grade levels per resource type, and a list of
 * in-progress ProcessItems with end times. Lookups are linear scans. RemoveProcessItem refreshes
 * the detail notifications through the craft place controller, and ResetProcessItem makes a
 * matching item finish at once. None of the add, remove or reset methods sets the dirty flag, so
 * callers must call Invalidate.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using LitJson;

namespace Assets.Scripts.Game.UserData.Craft
{
    public class CraftData : IUserData
    {
        public List<OnePlaceData> items = new List<OnePlaceData>();
        public List<ProcessItem> processItems = new List<ProcessItem>();
        [JsonIgnore]
        private bool needSave = false;

        #region GetMethods

        /// <summary>
        /// Returns the first entry with the given type, or null if there is none.
        /// </summary>
        public OnePlaceData GetData(CustomResourceType type)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].type == type)
                {
                    return items[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a new list on each call. The list is empty when no process has that type.
        /// </summary>
        public List<ProcessItem> GetProcessWithType(CustomResourceType type)
        {
            List<ProcessItem> items = new List<ProcessItem>();
            for (int i = 0; i < processItems.Count; i++)
            {
                if (type == processItems[i].type)
                {
                    items.Add(processItems[i]);
                }
            }

            return items;
        }

        #endregion

        #region Remove/Add Methods

        public void RemoveProcessItem(ProcessItem item)
        {
            // ProcessItem does not override Equals, so List.Remove removes the first entry that is
            // this same instance.
            processItems.Remove(item);
            GameController.CraftPlaceController.SetNotificationDetailsParams();
        }

        public bool ResetProcessItem(ProcessItem item)
        {
            for (int i = 0; i < processItems.Count; i++)
            {
                // Items are matched on the detailId and endTime pair, and only the first match is
                // changed.
                if (processItems[i].detailId == item.detailId && item.endTime == processItems[i].endTime)
                {
                    processItems[i].fireNotification = false;
                    // Setting the end time one second before the current Unix time makes the item
                    // read as finished. fireNotification is cleared along with it.
                    processItems[i].endTime = GameController.CurrentUnixTime - 1;
                    return true;
                }
            }

            return false;
        }

        public void AddProcessItem(ProcessItem item)
        {
            processItems.Add(item);
        }

        /// <summary>
        /// Existing types are not checked, so adding a type twice leaves GetData returning the
        /// first entry.
        /// </summary>
        public void SetItemData(OnePlaceData data)
        {
            items.Add(data);
        }

        #endregion

        #region Methods

        public string ToJson()
        {
            var writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject(data, this);
        }

        public bool NeedSave()
        {
            return needSave;
        }

        public void MarkAsSaved()
        {
            needSave = false;
        }

        public void Invalidate()
        {
            needSave = true;
        }

        #endregion

    }

    public class OnePlaceData
    {
        public CustomResourceType type;
        public int sizeGradeLevel = 1;
        public int tierGradeLevel = 1;
        public int priceGradeLevel = 1;
        public int timeGradeLevel = 1;
    }

    public class ProcessItem
    {
        /// <summary>
        /// Unix time in seconds, compared against GameController.CurrentUnixTime.
        /// </summary>
        public int endTime;
        public CustomResourceType type;
        public int detailId;
        public int lenght;
        public int tierId;
        public bool fireNotification;
    }
}
