/*
 * Spawns, swaps and removes decor items on registered scene places, and keeps the saved decor data
 * in step with what is on screen. Places register themselves, and taps on them open the store and
 * remember the chosen place. Store actions then call PutDecorOnPlace or DestroyDecorOnPlace, and
 * both of these work through choosenDecorPlace. Each time a location loads, every purchased and
 * placed item is spawned again from the saved data. Spawned items are tracked by place id in
 * decorByPlaceId.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class DecorController : MonoBehaviour
    {
        //main storage for decors
        private Dictionary<int, DecorItem> decorByPlaceId;
        //scene decors spawnpoint markers, that may be occupied with some decor
        private List<DecorPlace> places = new List<DecorPlace>();
        /// <summary>
        /// This is the place last passed to OpenDecorStore or found by DestroyDecorOnPlace.
        /// DestroyDecor acts on it, and PutDecorOnPlace falls back to it when no place is given.
        /// </summary>
        private DecorPlace choosenDecorPlace;
        
        private DecorData data;
        private DecorSettings settings;

        private void Start()
        {
            data = GameController.UserData.decor;
            settings = GameController.ConfigManager.DecorSettings;
            
            decorByPlaceId = new Dictionary<int, DecorItem>();

            // Purchased decor is spawned again each time a location loads, using whichever places
            // have registered by then.
            GameController.LocationController.OnLoadLocation += LoadPurchasedDecor;
            // Prefabs are later taken synchronously from this bundle by GetDecorPrefab.
            GameController.ResourceManager.LoadBundle(Constants.Bundles.Decor, LoadBundle);
        }

        private void LoadBundle(bool load, string bName)
        {
        }

        //called by DecorPlace
        public void RegisterDecorPlace(DecorPlace place)
        {
            places.Add(place);
        }

        //called by DecorPlace
        public void UnregisterDecorPlace(DecorPlace place)
        {
            places.Remove(place);
        }

        /// <summary>
        /// Spawns each saved item that is both purchased and has a PlaceId other than -1, on the
        /// registered place whose id matches that PlaceId.
        /// </summary>
        private void LoadPurchasedDecor()
        {
            for (var i = 0; i < data.DecorItemsData.Count; i++)
            {
                if (data.DecorItemsData[i].isPurchased && IsDecorPlacedOnScene(data.DecorItemsData[i].Id))
                    InitDecorOnPlace(data.DecorItemsData[i].Id, 
                        FindPlace(data.DecorItemsData[i].PlaceId));
            }
        }

        //Called from DecorPlace
        public void OpenDecorStore(DecorPlace place)
        {
            WindowManager.Open(WindowId.DecorStore);
            choosenDecorPlace = place;
        }

        /// <summary>
        /// If the place is occupied, DestroyDecor runs first, and it acts on choosenDecorPlace. The
        /// new item is then spawned, saved as purchased at this place, and the store closes.
        /// </summary>
        public void PutDecorOnPlace(int id, DecorPlace place = null)
        {
            if(place == null)
                place = choosenDecorPlace;
            
            if (!place.IsFree) //if place occupied - destroy old decor
            {
                DestroyDecor();
            }
            
            //init new decor
            InitDecorOnPlace(id, place);
            GameController.UserData.decor.UpdateData(id, place.Id, true);

            WindowManager.Instance.Close(WindowId.DecorStore, false);
        }

        /// <summary>
        /// Looks up the item's config, loads its prefab and spawns it through ObjectPool at the
        /// place's position, and Init registers the item's modifiers. Dictionary.Add throws if the
        /// place id already has an entry, so the place must be cleared before this runs.
        /// </summary>
        private void InitDecorOnPlace(int decorId, DecorPlace place)
        {
            OneDecoreSetting setting = FindDecorSetting(decorId);

            GameObject decorPrefab = GetDecorPrefab(setting.prefabName);

            //init decor
            GameObject decorObj = ObjectPool.Instantiate(decorPrefab,
                place.transform.position, Quaternion.identity, false);
            var decor = decorObj.GetComponent<DecorItem>();
            decor.Init(decorId);

            //set decor pointer in collection
            decorByPlaceId.Add(place.Id, decor);
            place.OccupyPlace(decorId);
        }

        /// <summary>
        /// Callers must set choosenDecorPlace first. UpdateData reads the place's DecorId before
        /// FreePlace resets it to -1. The saved record keeps isPurchased and only gets PlaceId -1.
        /// </summary>
        private void DestroyDecor()
        {
            //destroy old
            ObjectPool.Destroy(decorByPlaceId[choosenDecorPlace.Id].gameObject);
            GameController.UserData.decor.UpdateData(choosenDecorPlace.DecorId, choosenDecorPlace.Id, false);
            decorByPlaceId.Remove(choosenDecorPlace.Id);

            choosenDecorPlace.FreePlace();
        }
        
        public void DestroyDecorOnPlace(int decorId)
        {
            DecorItemData itemData = GameController.UserData.decor.FindDecor(decorId);
            // The item's saved PlaceId picks the place, which becomes the chosen place so that
            // DestroyDecor acts on it.
            choosenDecorPlace = FindPlace(itemData.PlaceId);
            
            DestroyDecor();
            
            WindowManager.Instance.Close(WindowId.DecorStore, false);
        }

        /// <summary>
        /// Runs a linear search over the configured items. When no id matches, it logs an error and
        /// returns null.
        /// </summary>
        private OneDecoreSetting FindDecorSetting(int id)
        {
            for (var i = 0; i < settings.decorItems.Count; i++)
            {
                if (settings.decorItems[i].Id == id)
                {
                    return settings.decorItems[i];
                }
            }

            Debug.LogError("No such setting for decor id = " + id);
            return null;
        }

        private DecorPlace FindPlace(int id)
        {
            for (var i = 0; i < places.Count; i++)
            {
                if (places[i].Id == id)
                {
                    return places[i];
                }
            }

            Debug.LogError("No such place for decor id = " + id);
            return null;
        }

        private GameObject GetDecorPrefab(string decorName)
        {
            var decorPrefab =
                GameController.ResourceManager.GetSyncResources<GameObject>(Constants.Bundles.Decor,
                    decorName);
            return decorPrefab;
        }

        public bool IsDecorPurchased(int id)
        {
            var decor = GameController.UserData.decor.FindDecor(id);
            if (decor == null)
                return false;
            return decor.isPurchased;
        }

        /// <summary>
        /// An item counts as on the scene when its saved PlaceId is not -1. Ids with no saved
        /// record give false, as they do in IsDecorPurchased.
        /// </summary>
        public bool IsDecorPlacedOnScene(int id)
        {
            var decor = GameController.UserData.decor.FindDecor(id);
            if (decor == null)
                return false;
            return decor.PlaceId != -1;
        }
    }
}
