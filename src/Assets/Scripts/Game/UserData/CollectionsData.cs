/*
 * Persisted record of collected cars and claimed award ids. AddCar appends a car flagged as new
 * unless its config hides it from the collection. It then pushes the number of new cars to the UI
 * notification manager under "collection" and sends an analytics design event. The view methods
 * clear the new flag, and GetNewCars also removes entries with id -1. FromJson creates both lists,
 * so it must run before the other methods.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData.Collections;
using Assets.Scripts.GameAnalytics;
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class CollectionsData : IUserData
    {
        public List<CarCollectionData> carCollection;
        public List<int> awardIds;

        /// <summary>
        /// The dirty flag is excluded from the JSON, so a loaded instance starts clean.
        /// </summary>
        [JsonIgnore]
        private bool isDataChanged;

        public void AddCar(int carId)
        {
            // An id of -1 stands for no car and is never added.
            if (carId == -1)
            {
                return;
            }

            var car = GameController.ConfigManager.CarCraftConfig.cars.FirstOrDefault(c => c.ID == carId);
            // A car missing from the config, where car is null, is still added. Only a config
            // marked hideInCollection skips it.
            if(car != null && car.hideInCollection) 
                return;
            
            // There is no duplicate check. Adding the same id twice stores two entries, and the
            // lookups below return the first one.
            carCollection.Add(new CarCollectionData() {carId = carId, isNew = true});
            Invalidate();
            // The badge shows how many cars are still new. GetNewCars also purges any -1 entries
            // while it counts.
            GameController.UiNotificationManager.SetNotificationValue("collection", GetNewCars().Count);
            
            GAHelper.Instance.DesignEvent("FirstCarCraft_id", carId.ToString());
        }

        public bool ExistCar(int carId)
        {
            CarCollectionData carCollectionData = carCollection.FirstOrDefault(item => item.carId == carId);
            return carCollectionData != null;
        }

        public void MarkCarIsView(int carId)
        {
            CarCollectionData carCollectionData = carCollection.FirstOrDefault(item => item.carId == carId);
            if (carCollectionData != null)
            {
                // Only the flag and the dirty state change here. Nothing in this method updates
                // the collection badge count.
                carCollectionData.isNew = false;
                Invalidate();
            }
        }

        public bool IsNewCar(int carId)
        {
            CarCollectionData carCollectionData = carCollection.FirstOrDefault(item => item.carId == carId);

            if (carCollectionData != null)
            {
                return carCollectionData.isNew;
            }

            return false;
        }

        public CarCollectionData GetCar(int carId)
        {
            return carCollection.FirstOrDefault(item => item.carId == carId);
        }

        /// <summary>
        /// True once GetAward has recorded the id.
        /// </summary>
        public bool CheckGetAward(int awardId)
        {
            return awardIds.Contains(awardId);
        }

        public void MarkAllIsView()
        {
            for (int i = 0; i < carCollection.Count; i++)
            {
                carCollection[i].isNew = false;
            }

            Invalidate();
        }

        public int OpenCarCount()
        {
            return carCollection.Count;
        }

        public void GetAward(int awardId)
        {
            // Award ids are not deduplicated.
            awardIds.Add(awardId);
            Invalidate();
        }

        /// <summary>
        /// Returns the ids of cars still flagged new. As a side effect it removes entries with id
        /// -1 and marks the data dirty. Stepping i back after RemoveAt keeps the next element from
        /// being skipped. For example, [5 new, -1, 7 new] removes index 1, i goes back to 0 and
        /// then on to 1, where 7 is read, and the result is [5, 7].
        /// </summary>
        public List<int> GetNewCars()
        {
            List<int> cars = new List<int>();
            for (int i = 0; i < carCollection.Count; i++)
            {
                if (carCollection[i].isNew && carCollection[i].carId != -1)
                {
                    cars.Add(carCollection[i].carId);
                }
                else if (carCollection[i].carId == -1)
                {
                    carCollection.RemoveAt(i);
                    i--;
                    Invalidate();
                }
            }

            return cars;
        }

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
            // Pre-creating the lists keeps them non-null when the saved JSON omits them.
            if (carCollection == null)
            {
                carCollection = new List<CarCollectionData>();
            }

            if (awardIds == null)
            {
                awardIds = new List<int>();
            }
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

        #endregion
    }
}
