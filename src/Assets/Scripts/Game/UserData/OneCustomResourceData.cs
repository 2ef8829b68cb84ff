/*
 * One inventory item: count, id and type are saved, and the matching config entry is resolved by
 * FillData and kept out of JSON. InventoryData calls FillData after loading and removes entries
 * whose config stays null.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class OneCustomResourceData
    {
        public int count;
        [JsonInclude]
        int ID;
        public CustomResourceType type;
        
        [JsonIgnore]
        public OneCustomResourceConfig data;

        /// <summary>
        /// Used for deserialization; data stays null until FillData.
        /// </summary>
        public OneCustomResourceData()
        {
            data = null;
        }
        

        public OneCustomResourceData(int id , CustomResourceType type)
        {
            FillData(id, type);
        }
        
        public void FillData(int ID, CustomResourceType type)
        {
            this.type = type;
            this.ID = ID;
            data = GameController.ConfigManager.InventoryConfig.GetResource(ID, type);
        }

        [JsonIgnore]
        public int Id {
            get => ID;
        }

        /// <summary>
        /// Passes through to the config entry, so it needs a FillData call that found one.
        /// </summary>
        public float GetTTX(DetailTTXType paramType)
        {
            return data.GetTTX(paramType);
        }
    }
}
