/*
 * A finished car in a shop slot: its id, slot, applied and purchased customization, and price
 * modifiers, with the config car bound by ID. GetPrice builds the sale price in stages: the config
 * price, the tier modifier, the unique tier modifier, each applied element, each completed combo,
 * the manager modifier and the video reward modifier. GetTTX applies the matching element
 * modifiers to one characteristic, and a combo counts only when each of its elements is applied.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.UserData
{
    public class OneReadyCar
    {
        public int ID;
        public int placeNum;
        public List<CanCustomizeElement> applyedElemets;
        public List<CanCustomizeElement> purchasedElements;
        
        [JsonIgnore]
        public OneCar data;

        public bool isPriceModifiedByVideo = false;
        private int videoIncrementer = 0;
        private float videoMiltyplayer;
        private bool canModifyByVideoReward = false;

        public bool isInRace = false;
        
        /// <summary>
        /// Stays 1 for the parameterless and three-argument constructors; the other two take it
        /// from ManagerController.
        /// </summary>
        public float managerPriceModifier = 1f;
        public OneReadyCar() {}
        public OneReadyCar(int carID, int placeNum, List<CanCustomizeElement> applyedCustomizeElements)
        {
            ID = carID;
            this.placeNum = placeNum;
            applyedElemets = applyedCustomizeElements;
            FillData(ID);
        }
        
        public OneReadyCar(int carID, int placeNum)
        {
            ID = carID;
            this.placeNum = placeNum;
            managerPriceModifier = GameController.ManagerController.GetManagerModifier();
            applyedElemets = new List<CanCustomizeElement>();
            FillData(ID);
        }
        
        public OneReadyCar(int carID, int placeNum, List<CanCustomizeElement> applyedCustomizeElements, List<CanCustomizeElement> purchasedElements)
        {
            ID = carID;
            this.placeNum = placeNum;
            managerPriceModifier = GameController.ManagerController.GetManagerModifier();
            applyedElemets = applyedCustomizeElements;
            this.purchasedElements = purchasedElements;
            FillData(ID);
        }

        public void FillData(int ID)
        {
            this.ID = ID;
            // Null when no config car has this ID.
            data = GameController.ConfigManager.CarCraftConfig.cars.FirstOrDefault(t => t.ID == ID);
        }

        /// <summary>
        /// Enables the final video stage of GetPrice with these values.
        /// </summary>
        public void ModifyPriceByVideoReward(int incrementer, float multiplayer)
        {
            canModifyByVideoReward = true;
            isPriceModifiedByVideo = true;
            videoIncrementer = incrementer;
            videoMiltyplayer = multiplayer;
        }

        public UseResource GetPrice(bool withManager = true)
        {
            UseResource onePrice = data.GetPrice();

            int tier = data.tier;
            
            // Tiers index from 1, so tier 1 uses the first entry. A base of 100 with multiplier
            // 1.5 and incrementer 5 gives ceil(150) + 5 = 155.
            OneCarPriceModifier carModifier = GameController.ConfigManager.CarCraftConfig.carsModifiers[tier - 1];
            onePrice.count = Mathf.CeilToInt(onePrice.count * carModifier.multiplier) + carModifier.incrementer;

            if (data.isUnique)
            {
                OneCarPriceModifier modifier = GameController.ConfigManager.CarCraftConfig.uniqueCarsModifiers[tier - 1];
                onePrice.count = Mathf.CeilToInt(onePrice.count * modifier.multiplier) + modifier.incrementer;
            }

            // the applied customization: each element's price modifyer, then each combo it completes
            if (applyedElemets != null)
            {
                for (int i = 0; i < applyedElemets.Count; i++)
                {
                    CustomizeElement element = GameController.ConfigManager.CustomizeCarConfig.GetElement(applyedElemets[i].id, applyedElemets[i].type);
                    // Elements missing from config or without a modifier leave the price
                    // unchanged.
                    if (element != null && element.modifyer != null)
                        onePrice.count = ModifyPrice(onePrice.count, element.modifyer.price);
                }
                // Combos are checked only when an applied list exists.
                for (int i = 0; data.customizeCombos != null && i < data.customizeCombos.Count; i++)
                {
                    if (CheckOneCombo(data.customizeCombos[i]))
                        onePrice.count = ModifyPrice(onePrice.count, data.customizeCombos[i].modifyer);
                }
            }

            // Rounding an int changes nothing, so without the manager the price passes through
            // unchanged.
            if (withManager)
            {
                onePrice.count = Mathf.CeilToInt(onePrice.count * managerPriceModifier);
            }
            else
            {
                onePrice.count = Mathf.CeilToInt(onePrice.count);
            }
            if (canModifyByVideoReward)
            {
                // Multiplies, then adds, then rounds: 155 * 1.2 + 10 gives 196.
                onePrice.count = Mathf.CeilToInt(onePrice.count * videoMiltyplayer + videoIncrementer);
            }
            return onePrice;
        }

        int ModifyPrice(int price, PriceModifyer modifyer)
        {
            // A null modifier returns the price as is; 155 with multiplier 1.1 and incrementer 0
            // gives ceil(170.5) = 171.
            return modifyer == null ? price : Mathf.CeilToInt(price * modifyer.multiplier) + modifyer.incrementer;
        }

        /// <summary>
        /// True when any combo of this car is fully applied.
        /// </summary>
        public bool CheckCombo()
        {
            if (data.customizeCombos != null)
            {
                for (int i = 0; i < data.customizeCombos.Count; i++)
                {
                    CustomizeCombo combo = data.customizeCombos[i];

                    if (CheckOneCombo(combo))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An empty combo never counts; otherwise the applied list must be non-empty and contain
        /// each combo element by id and type.
        /// </summary>
        bool CheckOneCombo(CustomizeCombo combo)
        {
            if(combo.customizeElements == null || combo.customizeElements.Count == 0)
                return false;

            bool result = applyedElemets.Count > 0;
            
            for (int i = 0; i < combo.customizeElements.Count; i++)
            {
                if (!ContainsInAppledElement(combo.customizeElements[i]))
                    return false;
            }

            return result;
        }

        bool ContainsInAppledElement(CanCustomizeElement element)
        {
            for (int i = 0; i < applyedElemets.Count; i++)
            {
                if (applyedElemets[i].id == element.id && applyedElemets[i].type == element.type)
                    return true;
            }

            return false;
        }

        public float GetTTX(CarCraftTTXType type)
        {
            // Each matching element applies value * multiplier + incrementer in list order, so
            // order matters: 10 with 1.2 and 2 gives 14, and a second such element gives 18.8.
            float value = data.GetTTX(type);

            // the applied customization: each element's modifyer of this characteristic
            for (int i = 0; applyedElemets != null && i < applyedElemets.Count; i++)
            {
                CustomizeElement element = GameController.ConfigManager.CustomizeCarConfig.GetElement(applyedElemets[i].id, applyedElemets[i].type);
                if (element != null && element.modifyer != null && element.modifyer.ttx != null && element.modifyer.ttx.modifiedTTX == type)
                    value = value * element.modifyer.ttx.multiplier + element.modifyer.ttx.incrementer;
            }
            return value;
        }
    }
}
