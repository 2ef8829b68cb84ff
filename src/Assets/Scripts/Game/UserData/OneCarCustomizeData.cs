/*
 * Saved reference to a car customization element by id and type. The element itself is resolved
 * from CustomizeCarConfig by FillData and kept out of JSON; after the parameterless constructor it
 * stays null until FillData is called.
 */
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.Logic;
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class OneCarCustomizeData
    {
        [JsonInclude]
        int id;
        
        public CustomizeType type;
        
        [JsonIgnore]
        public CustomizeElement data;
        

        public OneCarCustomizeData()
        {
            
        }

        public OneCarCustomizeData(int id , CustomizeType type)
        {
            FillData(id, type);
        }
        
        public void FillData(int id , CustomizeType type)
        {
            this.id = id;
            this.type = type;
            data = GameController.ConfigManager.CustomizeCarConfig.GetElement(id, type);
        }
        
        /// <summary>
        /// Read-only; the id changes only through FillData.
        /// </summary>
        [JsonIgnore]
        public int Id
        {
            get => id;
        }
    }
}
