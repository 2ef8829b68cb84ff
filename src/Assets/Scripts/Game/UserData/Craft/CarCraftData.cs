/*
 * Persisted state of the car crafting slots, a list of OneCarCraftData indexed by place id, plus
 * grade levels for craft time, count and available tier. The customization methods add or remove
 * applied elements and add purchased elements on a slot, marking the data dirty when something
 * changes. FromJson guarantees at least one slot when none was saved. GradeUpCount raises
 * OnCountGradeUp but leaves currentCountGrade unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.CarCustomization;
using LitJson;

namespace Assets.Scripts.Game.UserData.Craft
{
    public class CarCraftData : IUserData
    {
        public List<OneCarCraftData> craftData;
        private bool needSave;

        public int currentTimeGrade = 1;

        public event System.Action OnCountGradeUp;
        public int currentCountGrade = 1;

        public int currentAvailableTierGrade = 1;

        

        public void GradeUpCount()
        {
            OnCountGradeUp.SafeInvoke();
        }

        public string ToJson()
        {
            JsonWriter writer = new JsonWriter {PrettyPrint = false};
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject(data, this);
            // Fresh data gets a single empty slot, so place id 0 is valid.
            if (craftData == null)
            {
                craftData = new List<OneCarCraftData>();
                craftData.Add(new OneCarCraftData());
            }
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

        public void AddCustomizeElement(int placeId, CustomizeElement element)
        {
            // placeId must be within the list. The null check covers only a null entry; an index
            // out of range makes the indexer throw ArgumentOutOfRangeException.
            if (craftData[placeId] != null)
            {
                // The first element applied to a slot creates the list, adds the element, marks
                // the data dirty and returns early.
                if (craftData[placeId].applyedElemets == null)
                {
                    craftData[placeId].applyedElemets = new List<CanCustomizeElement>();
                    craftData[placeId].applyedElemets.Add(new CanCustomizeElement() {id = element.id, type = element.type});
                    Invalidate();

                    return;
                }

                // Elements match on id and type together. An element already applied is skipped
                // without marking the data dirty.
                CanCustomizeElement elementItem = craftData[placeId].applyedElemets.FirstOrDefault(item => item.id == element.id && item.type == element.type);

                if (elementItem == null)
                {
                    craftData[placeId].applyedElemets.Add(new CanCustomizeElement() {id = element.id, type = element.type});
                    Invalidate();
                }
            }
        }

        public void AddPurchasedElement(int placeId, CustomizeElement element)
        {
            if (craftData[placeId] != null)
            {
                if (craftData[placeId].purchasedElements == null)
                {
                    craftData[placeId].purchasedElements = new List<CanCustomizeElement>();
                }

                // Unlike applied elements, purchased elements are added without a duplicate check.
                craftData[placeId].purchasedElements.Add(new CanCustomizeElement() { id = element.id, type = element.type });
                Invalidate();
            }
            
        }
        
        public void ResetCustomizeElement(int placeId, CustomizeElement element)
        {
            // Does nothing if the slot or its applied list is null, or if the element is not
            // applied.
            if (craftData[placeId] != null && craftData[placeId].applyedElemets != null)
            {
                CanCustomizeElement elementItem = craftData[placeId].applyedElemets.FirstOrDefault(item => item.id == element.id && item.type == element.type);

                if (elementItem != null)
                {
                    craftData[placeId].applyedElemets.Remove(elementItem);
                    Invalidate();
                }
            }
        }
        
        public void UpdateAplyedElements(int place, List<CanCustomizeElement> elements)
        {
            if (craftData[place] != null)
            {
                // Stores the caller's list by reference, so later changes the caller makes to that
                // list show up in this slot.
                craftData[place].applyedElemets = elements;
                Invalidate();
                return;
            }
            
        }
    }

    /// <summary>
    /// One crafting slot. A carID of -1 marks the slot as empty.
    /// </summary>
    public class OneCarCraftData
    {
        public bool isInCraft;
        public bool isSkipTimeByVideo;
        public int targetCraftTime;
        public int length;
        public List<CanCustomizeElement> applyedElemets;
        public List<CanCustomizeElement> purchasedElements;
        public bool isCompleteCraft;
        public bool fireNotification;

        public int carID = -1;

        /// <summary>
        /// Returns the slot to empty by clearing the craft flag, car id, purchased elements and
        /// notification flag. Applied elements, craft time, length, isCompleteCraft and
        /// isSkipTimeByVideo keep their values.
        /// </summary>
        public void ReleaseSlot()
        {
            isInCraft = false;
            carID = -1;
            purchasedElements = null;
            fireNotification = false;
        }
    }
}
