/*
 * Persists a single isLoadingAssets flag, with a separate change flag that is set only by
 * Invalidate and cleared by MarkAsSaved. Writing isLoadingAssets directly does not mark the data
 * for saving.
 */
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.UserData
{
    public class LoadingAssetsData : IUserData
    {
        public bool isLoadingAssets;
        
        /// <summary>
        /// Excluded from JSON so the change state is never stored.
        /// </summary>
        [JsonIgnore]
        private bool isDataChanged;
        
        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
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
    }
}
