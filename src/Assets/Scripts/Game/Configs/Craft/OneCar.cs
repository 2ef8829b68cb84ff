/*
 * Defines one craftable car and the small records used to match craft inputs. OneCar holds a car's
 * prices, accepted craft parameter triples, tier, view models, wheel placement, five stats and
 * customization data. It also builds its icon and name keys from string templates.
 * CarCraftConfig.GetCarByCraftParams calls CheckCraftParams, which tests each OneCarCraftParam in
 * turn. Copy, ToBuffer and FromBuffer move a car's whole serialized state through LitJson JSON
 * text. ToBuffer and FromBuffer route that text through the system clipboard using Unity's
 * TextEditor.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.CarKit;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Game.Utils;
using UnityEngine;
using LitJson;

namespace Assets.Scripts.Game.Configs.Craft
{
    public class OneCarCraftDetailsID
    {
        public int chassiID;
        public int engineID;
        public int bodyID;

        public OneCarCraftDetailsID()
        {
        }

        /// <summary>
        /// The arguments come in engine, body, chassis order, unlike the field declarations, and
        /// all three must match exactly.
        /// </summary>
        public bool CanCraftFrom(int engineId, int bodyId, int chassiId)
        {
            return engineId == this.engineID && bodyId == this.bodyID && chassiId == this.chassiID;
        }
    }

    public class OneCarCraftParam
    {
        public int value1;
        public int value2;
        public int value3;

        public OneCarCraftParam()
        { }

        /// <summary>
        /// Matching depends on position: a stored (1,2,3) does not match (3,2,1).
        /// </summary>
        public bool IsEquals(int v1, int v2, int v3)
        {
            return v1 == value1 && v2 == value2 && v3 == value3;
        }

        public bool IsEquals(OneCarCraftParam param)
        {
            return IsEquals(param.value1, param.value2, param.value3);
        }
    }

    public class OneCar : ICopier
    {
        [UniqueField] public int ID;

        public UseResource craftPrice;

        [ConfigHeader(Header = "Craft params")]
        public List<OneCarCraftParam> craftParams;

        [Tier, FilterParams] public int tier = 1;

        public bool isUnique;

        public bool hideInCollection;

        [ConfigHeader(Header = "View params")]
        public CraftModels models;

        /// <summary>
        /// Offsets are stored in hundredths and scaled on read; a JSON value of 25 gives 0.25.
        /// </summary>
        [JsonInclude] private float _wheelOffsetX;

        [JsonIgnore]
        public float wheelOffsetX
        {
            get { return _wheelOffsetX / 100f; }
        }

        [JsonInclude] private float _wheelOffsetY;

        [JsonIgnore]
        public float wheelOffsetY
        {
            get { return _wheelOffsetY / 100f; }
        }

        public float wheelScale = 1;
        public float wheelAngle = 0;

        /// <summary>
        /// The five stats are private and reached only through GetTTX, SetTTX and GetTtxList, which
        /// all map the same five CarCraftTTXType cases.
        /// </summary>
        [ConfigHeader(Header = "Ttx")]
        [JsonInclude]
        private float maxSpeed;

        [JsonInclude]
        private float acceleration;

        [JsonInclude]
        private float handling;

        [JsonInclude]
        private float durability;

        [JsonInclude]
        private float SWAG;

        public float GetTTX(CarCraftTTXType type)
        {
            switch (type)
            {
                case CarCraftTTXType.MAX_SPEED:
                    return maxSpeed;
                case CarCraftTTXType.ACCELERATION:
                    return acceleration;
                case CarCraftTTXType.HANDLING:
                    return handling;
                case CarCraftTTXType.DURABILITY:
                    return durability;
                case CarCraftTTXType.SWAG:
                    return SWAG;
                default:
                    throw new System.ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Changes only this in-memory instance; any value outside the five cases throws, as in
        /// GetTTX.
        /// </summary>
        public void SetTTX(CarCraftTTXType type, float val)
        {
            switch (type)
            {
                case CarCraftTTXType.MAX_SPEED:
                    maxSpeed = val;
                    break;
                case CarCraftTTXType.ACCELERATION:
                    acceleration = val;
                    break;
                case CarCraftTTXType.HANDLING:
                    handling = val;
                    break;
                case CarCraftTTXType.DURABILITY:
                    durability = val;
                    break;
                case CarCraftTTXType.SWAG:
                    SWAG = val;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("type", type, null);
            }
        }

        [ConfigHeader(Header = "Customize params")]
        public List<CanCustomizeElement> canCustomizeIds;

        public List<CustomizeCombo> customizeCombos;

        public CustomColor defaultColor;
        public bool useDefaultTexture;
        public string defaultTextureName;

        /// <summary>
        /// {0} is filled with tier and {1} with ID, so tier 2, ID 7 gives "tier2_id7" and
        /// "car_tier2_id7".
        /// </summary>
        [JsonInclude] private string iconTemplate = "tier{0}_id{1}";

        [JsonInclude] private string nameTemplate = "car_tier{0}_id{1}";

        public UseResource sellPrice;
        public CraftPlaceholder craftPlaceholder;
        
        public string GetIcon()
        {
            return string.Format(iconTemplate, tier, ID);
        }

        public string GetNameKey()
        {
            return string.Format(nameTemplate, tier, ID);
        }

        public Dictionary<CarCraftTTXType, float> GetTtxList()
        {
            return new Dictionary<CarCraftTTXType, float>()
            {
                {CarCraftTTXType.MAX_SPEED, maxSpeed},
                {CarCraftTTXType.ACCELERATION, acceleration},
                {CarCraftTTXType.HANDLING, handling},
                {CarCraftTTXType.DURABILITY, durability},
                {CarCraftTTXType.SWAG, SWAG}
            };
        }

        /// <summary>
        /// A missing sellPrice is logged and a default-constructed UseResource is returned, so
        /// callers never receive null.
        /// </summary>
        public UseResource GetPrice()
        {
            if (sellPrice == null)
            {
                Debug.LogError("No sellPrice in car id = " + ID + ". Fill configs!!!");
                return new UseResource();
            }

            return new UseResource(sellPrice);
        }

        /// <summary>
        /// Same lookup as CarCraftConfig.GetCarCraftParams for this car's tier, through the global
        /// config. It logs and returns null when the tier has no entry.
        /// </summary>
        public CarCraftParams GetCraftParams()
        {
            var craftParams = GameController.ConfigManager.CarCraftConfig.carCraftParams.FirstOrDefault(p => p.tier == tier);
            if (craftParams == null)
            {
                Debug.LogErrorFormat("Cannot find car craft param for {0} tier", tier);
            }
            return craftParams;
        }

        /// <summary>
        /// Serializes source to compact JSON and maps that text onto this instance. Only members
        /// LitJson writes and reads are transferred, matched by name.
        /// </summary>
        public void Copy(ICopier source)
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(source, writer);

            var json = writer.ToString();

            JsonMapper.ToObject<OneCar>(json, this);
        }

        /// <summary>
        /// TextEditor.Copy copies the current selection, so SelectAll must come first or nothing
        /// reaches the clipboard.
        /// </summary>
        public void ToBuffer()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);

            var json = writer.ToString();
            var editor = new TextEditor();
            editor.text = json;
            editor.SelectAll();
            editor.Copy();
        }

        /// <summary>
        /// Paste fills the new editor with the clipboard text, which is then mapped onto this
        /// instance's fields.
        /// </summary>
        public void FromBuffer()
        {
            TextEditor editor = new TextEditor();
            editor.Paste();

            JsonMapper.ToObject<OneCar>(editor.text, this);
        }

        /// <summary>
        /// A car with no craftParams list never matches; otherwise any one entry equal to the
        /// triple is enough.
        /// </summary>
        public bool CheckCraftParams(int v1, int v2, int v3)
        {
            if (this.craftParams == null)
            {
                return false;
            }
            foreach (OneCarCraftParam param in this.craftParams)
            {
                if (param.IsEquals(v1, v2, v3))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class TierTtxDescription
    {
        public CustomResourceType resourceType;
        public DetailTTXType ttxType;

        public int maxValue;

        public string identified;

        public bool hide;
    }
}
