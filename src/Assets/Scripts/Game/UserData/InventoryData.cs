/*
 * Player inventory: crafting resource items, finished cars placed in numbered shop slots, race
 * boost counts and grade levels. Slot methods scan the cars for placeNum values from 0 up to the
 * place count reported by ShopCarsController. AddCar takes the lowest free slot, or an overcap
 * place when buying with none free, keeps cars sorted by descending slot, then notifies listeners,
 * quests and the shop UI. Boosters are held as a RaceBoost record per type, created on first add.
 * Loading rebinds items and cars to their config data and drops items whose config lookup fails,
 * and changes mark the data dirty through Invalidate.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.UserData
{
    public class InventoryData : IUserData
    {
        private bool needSave;
        public List<OneCustomResourceData> items = new List<OneCustomResourceData>();
        public List<OneReadyCar> cars = new List<OneReadyCar>();
        public List<RaceBoost> raceBoosts = new List<RaceBoost>();

        public int sizeGradeLevel = 1;
        public int tearGradeLevel = 1;

        public int OverCapCarNumber;
        
        /// <summary>
        /// Receives the slot index the new car was placed in.
        /// </summary>
        public event Action<int> OnAddCar;

        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public bool IsHaveBoost(BoostType type)
        {
            // A type with no record counts as having none, so this returns false.
            RaceBoost boster = raceBoosts.FirstOrDefault(item => item.type == type);
            if (boster != null)
                return boster.count > 0;
            return false;
        }

        public int GetBoostCount(BoostType type)
        {
            RaceBoost boster = raceBoosts.FirstOrDefault(item => item.type == type);
            if (boster != null)
                return boster.count;
            return 0;
        }

        /// <summary>
        /// Creates a zero-count record on first use, so later lookups find it; all lookups use the
        /// first record of a type.
        /// </summary>
        public void AddBooster(BoostType type)
        {
            RaceBoost boost = raceBoosts.FirstOrDefault(item => item.type == type);
            if (boost == null)
            {
                boost = new RaceBoost() {count = 0, type = type};
                raceBoosts.Add(boost);
            }
            
            boost.count++;
            Invalidate();
        }

        /// <summary>
        /// The count is added as given, with no range check.
        /// </summary>
        public void AddBooster(BoostType type, int count)
        {
            RaceBoost boost = raceBoosts.FirstOrDefault(item => item.type == type);
            if (boost == null)
            {
                boost = new RaceBoost() {count = 0, type = type};
                raceBoosts.Add(boost);
            }

            boost.count += count;
            Invalidate();
        }
        
        /// <summary>
        /// Returns false and changes nothing when the type has no record or its count is already
        /// zero.
        /// </summary>
        public bool UseBooster(BoostType type)
        {
            RaceBoost boost = raceBoosts.FirstOrDefault(item => item.type == type);
            if (boost != null && boost.count > 0)
            {
                boost.count--;
                Invalidate();
                return true;
            }

            return false;
        }
        
        public void FromJson(string data)
        {
            JsonMapper.ToObject(data, this);

            // Each item looks its config up again after mapping; an entry whose lookup gives null
            // is logged and removed, and i is decremented so the element that shifts into index i
            // is checked next (removing index 2 of 5 moves the old index 3 to 2).
            for (int i = 0; i < items.Count; i++)
            {
                items[i].FillData(items[i].Id, items[i].type);
                if (items[i].data == null)
                {
                   Debug.LogErrorFormat("Cannot find {0} with id {1}",items[i].type, items[i].Id);
                   items.RemoveAt(i);
                   i--;
                }
            }

            // Null entries are skipped; cars are rebound but none are removed here.
            foreach (var car in cars)
            {
                if(car != null)
                    car.FillData(car.ID);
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

        /// <summary>
        /// Counts slot indices in range that no car occupies; a car whose placeNum is outside
        /// 0..places-1 does not reduce the count. With 4 places and cars at 0 and 2 the result is
        /// 2.
        /// </summary>
        public int GetFreeShopSlotsCount()
        {
            int counter = 0;

            int shopCarSlots = GameController.ShopCarsController.GetPlacesCount();

            for (int i = 0; i < shopCarSlots; i++)
            {
                bool isCarInSlot = false;
                foreach (var car in cars)
                {
                    if (car.placeNum == i)
                        isCarInSlot = true;
                }

                if (!isCarInSlot)
                    counter++;
            }

            return counter;
        }

        /// <summary>
        /// Returns the lowest unoccupied slot index, or -1 when every slot in range is taken.
        /// </summary>
        public int GetFreeShopSlot()
        {
            
            int shopCarSlots = GameController.ShopCarsController.GetPlacesCount();

            for (int i = 0; i < shopCarSlots; i++)
            {
                bool isCarInSlot = false;
                foreach (var car in cars)
                {
                    if(car.placeNum == i)
                        isCarInSlot = true;
                }

                if (!isCarInSlot)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Only the first free index is used: with 6 places and slot 3 first free, count 2 gives 5
        /// &lt; 6, true, and count 3 gives 6 &lt; 6, false. With no free slot freeSlot stays equal
        /// to the place count, so any non-negative count gives false.
        /// </summary>
        public bool isCanAddCar(int count)
        {
            int shopCarSlots = GameController.ShopCarsController.GetPlacesCount();
            int freeSlot = shopCarSlots;

            for (int i = 0; i < shopCarSlots; i++)
            {
                bool isCarInSlot = false;
                foreach (var car in cars)
                {
                    if (car.placeNum == i)
                        isCarInSlot = true;
                }

                if (!isCarInSlot)
                {
                    freeSlot = i;
                    break;
                }
            }

            return (freeSlot + count) < shopCarSlots;
        }
        
        
        public int AddCar(int carId, List<CanCustomizeElement> applyedElements, List<CanCustomizeElement> purchasedElement, bool isBought = false)
        {
            // Lowest free slot, or -1 when none is free.
            int shopCarSlot = GetFreeShopSlot();
            //Учёт случая, когда покупается больше координат, чем есть свободных. 
            if(isBought && GetFreeShopSlotsCount() <= 0)
            {
                shopCarSlot = GameController.ShopCarsController.GetOvercapPlaceId();
            }
            // A negative slot is reached when none is free and this is not a purchase, or when the
            // overcap place id is negative; the slot state is logged and 0 is returned without
            // adding a car.
            if (shopCarSlot < 0)
            {
                Debug.LogError("Something going wrong with car shop");
                Debug.LogErrorFormat("Places count: {0}", GameController.ShopCarsController.GetPlacesCount());
                foreach (var car in cars)
                {
                    Debug.LogErrorFormat("Car in shop slot ID: {0}", car.placeNum);
                }
                return 0;
            }

            cars.Add(new OneReadyCar(carId, shopCarSlot, applyedElements, purchasedElement));
            // The comparer puts higher placeNum first.
            cars.Sort(new OneReadyCarComparer());
            
            Invalidate();
            // Listeners run after the dirty flag is set, and the quest and shop UI checks run
            // after them.
            OnAddCar?.Invoke(shopCarSlot);
            
            
            GameController.QuestController.CheckQuest(QuestTrigger.Car);
            GameController.ShopCarsController.CheckUiNotification();
            return shopCarSlot;
        }

        /// <summary>
        /// Returns the amount actually taken: with 3 in stock, using 5 leaves -2, returns 3 and
        /// removes the entry; using 3 returns 3 and also removes it. A missing item returns 0 with
        /// no side effects.
        /// </summary>
        public int UseItem(int ID, CustomResourceType type, int count = 1)
        {
            OneCustomResourceData item =
                items.FirstOrDefault(x => x.Id == ID && x.type == type);
            if (item == null)
                return 0;
            int returnCount = count;
            int itemCount = item.count;
            item.count -= count;
            if (item.count <= 0)
            {
                if (item.count < 0)
                {
                    returnCount = itemCount;
                }
                
                items.Remove(item);
            }

            // The overcap counter is reduced by the amount actually taken, and only while it is
            // positive.
            if(GameController.Inventory.OvercapInventoryCount > 0)
                GameController.Inventory.DecrementOvercap(returnCount);
            
            GameController.QuestController.CheckQuest(QuestTrigger.CraftDetail);

            Extensions.SafeInvoke(GameController.Inventory.OnInventorySizeOrCountChange);

            Invalidate();

            return returnCount;
        }

        /// <summary>
        /// Removes by reference; the slot becomes free because the slot methods scan the remaining
        /// cars.
        /// </summary>
        public void SellCar(OneReadyCar car)
        {
            cars.Remove(car);
            GameController.QuestController.CheckQuest(QuestTrigger.Car);
            Invalidate();
        }
        /// <summary>
        /// Returns the first car in that slot, or null.
        /// </summary>
        public OneReadyCar GetCarByPlace(int num)
        {
            for (int i = 0; i < cars.Count; i++)
            {
                if (cars[i].placeNum == num)
                    return cars[i];
            }
            return null;
        }

        /// <summary>
        /// Shifts every car above startIndex down by one to close the gap: cars at 0, 2 and 3 with
        /// startIndex 1 end at 0, 1 and 2, and their descending order is kept. It does not set the
        /// dirty flag.
        /// </summary>
        public bool TryMoveCarsUpSlots(int startIndex)
        {
            bool move = false;
            for (int i = 0; i < cars.Count; i++)
            {
                if (cars[i].placeNum > startIndex)
                {
                    cars[i].placeNum -= 1;
                    move = true;
                }
            }
            
            return move;
        }

        /// <summary>
        /// Appends a copy of the element's id and type to the first car in that slot, without a
        /// duplicate check; no car in the slot means no change.
        /// </summary>
        public void SetCustomElementToPlace(int num, CustomizeElement element)
        {
            for (int i = 0; i < cars.Count; i++)
            {
                if (cars[i].placeNum == num)
                {
                    cars[i].applyedElemets.Add(new CanCustomizeElement() {id = element.id, type = element.type});
                    Invalidate();
                    return;
                }
            }
        }
        
        /// <summary>
        /// Removes the first applied element matching both id and type; if the first car in that
        /// slot lacks it, any later car with the same slot is tried.
        /// </summary>
        public void ResetCustomElementToPlace(int num, CanCustomizeElement element)
        {
            for (int i = 0; i < cars.Count; i++)
            {
                if (cars[i].placeNum == num)
                {
                    CanCustomizeElement elementData =
                        cars[i].applyedElemets.FirstOrDefault(item => item.id == element.id && item.type == element.type);
                    if (elementData != null)
                    {
                        cars[i].applyedElemets.Remove(elementData);
                        Invalidate();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same matching as the method above, but takes the config element type.
        /// </summary>
        public void ResetCustomElementFromPlace(int place, CustomizeElement element)
        {
            for (int i = 0; i < cars.Count; i++)
            {
                if (cars[i].placeNum == place)
                {
                    CanCustomizeElement elementData =
                        cars[i].applyedElemets.FirstOrDefault(item => item.id == element.id && item.type == element.type);
                    if (elementData != null)
                    {
                        cars[i].applyedElemets.Remove(elementData);
                        Invalidate();
                        return;
                    }
                }
            }    
        }

        /// <summary>
        /// Stores the given list itself, so later changes to that list also change the car's
        /// applied elements.
        /// </summary>
        public void UpdateAplyedElements(int place, List<CanCustomizeElement> elements)
        {
            for (int i = 0; i < cars.Count; i++)
            {
                if (cars[i].placeNum == place)
                {
                    cars[i].applyedElemets = elements;
                    Invalidate();
                    return;
                }
            }
        }

        public void AddPurchasedElement(int place, CanCustomizeElement element)
        {
            for (int i = 0; i < cars.Count; i++)
            {
                if (cars[i].placeNum == place)
                {
                    // Purchased elements may be null after loading or construction, so the list is
                    // created on first add.
                    if(cars[i].purchasedElements == null)
                        cars[i].purchasedElements = new List<CanCustomizeElement>();
                    
                    cars[i].purchasedElements.Add(element);
                    Invalidate();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Higher placeNum sorts earlier, giving a descending slot order.
    /// </summary>
    class OneReadyCarComparer: IComparer<OneReadyCar>
    {
        public int Compare(OneReadyCar x, OneReadyCar y)
        {
            if (x.placeNum > y.placeNum)
                return -1;
            else if (x.placeNum < y.placeNum)
                return 1;
            return 0;
        }
    }
}
