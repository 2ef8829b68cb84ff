/*
 * Holds the player's saved decor state as one record per decor id, with its place and purchase
 * flag, and converts it to and from JSON through LitJson. UpdateData creates a record the first
 * time an id is seen and raises a dirty flag. NeedSave reports that flag until MarkAsSaved clears
 * it.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.UserData;
using LitJson;

namespace Assets.Scripts.Game.Logic
{
    public class DecorData : IUserData
    {
        public List<DecorItemData> DecorItemsData = new List<DecorItemData>();
        [JsonIgnore]
        private bool isDataChanged;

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
            return isDataChanged;
        }

        public void MarkAsSaved()
        {
            isDataChanged = false;
        }

        /// <summary>
        /// When purchased is true, the item goes to the given place and is marked bought. When it
        /// is false, only PlaceId is reset to -1, so a removed item stays owned. Example:
        /// UpdateData(5, 2, true) then UpdateData(5, 2, false) leaves id 5 with PlaceId -1 and
        /// isPurchased true.
        /// </summary>
        public void UpdateData(int decor, int place, bool purchased)
        {
            var decorData = FindDecor(decor);

            if (decorData == null)
            {
                //if there are no data - add new
                decorData = new DecorItemData() {Id = decor};
                DecorItemsData.Add(decorData);
            }

            if (purchased)
            {
                decorData.PlaceId = place;
                decorData.isPurchased = true;
            }
            else
            {
                decorData.PlaceId = -1;
            }

            isDataChanged = true;
        }

        /// <summary>
        /// Runs a linear search and returns null for an unknown id, and callers treat that as not
        /// purchased and not placed.
        /// </summary>
        public DecorItemData FindDecor(int decorId)
        {
            for (var i = 0; i < DecorItemsData.Count; i++)
            {
                if (DecorItemsData[i].Id == decorId)
                {
                    return DecorItemsData[i];
                }
            }

            return null;
        }
    }

    public class DecorItemData
    {
        public int Id;
        public int PlaceId;
        public bool isPurchased;
    }
}
