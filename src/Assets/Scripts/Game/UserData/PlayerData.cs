/*
 * Holds the player's saved levels and resource lists, with lookups by resource type. After loading
 * JSON it calls Fill on each time resource. Its dirty flag is set only through Invalidate and
 * cleared by MarkAsSaved.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.UserResources;
using LitJson;
using System.Linq;

namespace Assets.Scripts.Game.UserData
{
    public class PlayerData : IUserData
    {
        /// <summary>
        /// The JsonIgnore fields are left out of the saved JSON.
        /// </summary>
        [JsonIgnore]
        private int details;
        [JsonIgnore]
        private int coins;
        [JsonIgnore]
        private bool isDataChanged;
        public int unitCountLevel = 1;
        public List<ResourceModel> resources = new List<ResourceModel>();
        public List<TimeResourceModel> timeResources = new List<TimeResourceModel>();

        public int currentGradeLevel = 1;

        /// <summary>
        /// True when at least one resource entry has the given type.
        /// </summary>
        public bool ContainResource(TypeResources type)
        {
            var element = resources.FirstOrDefault(item => item.type == type);

            return element != null;
        }

        public bool ContainTimeResource(TypeResources type)
        {
            var element = timeResources.FirstOrDefault(item => item.type == type);
  
            return element != null;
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
            JsonMapper.ToObject<PlayerData>(data, this);

            // Each time resource loaded from JSON goes through Fill before any other code uses it.
            for (int i = 0; i < timeResources.Count; i++)
            {
                timeResources[i].Fill();
            }
        }

        public bool NeedSave()
        {
            return isDataChanged;
        }

        public void MarkAsSaved()
        {
            isDataChanged = false;
        }

        public void Invalidate()
        {
            isDataChanged = true;
        }

        #endregion


        /// <summary>
        /// Returns the count of the first entry of that type; a type that is not in the list yields
        /// 0, not an error.
        /// </summary>
        public int GetResource(TypeResources resource)
        {
            for (int i = 0; i < resources.Count; i++)
            {
                if (resources[i].type == resource)
                    return resources[i].count;
            }

            return 0;
        }
    }
}
