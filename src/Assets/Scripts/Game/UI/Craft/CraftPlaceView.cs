/*
 * Runs the three craft places for engine, body and chassis. Each is a CraftPlaceModel created in
 * Awake, bound to a scene view found by tag whenever a location finishes loading, and polled every
 * frame through CheckState. Polling stops when a location starts loading and resumes after
 * ReinitViews has rebound the views. The public methods start crafting a part, which charges its
 * price and records a ProcessItem with an end time; they also skip a timer and move a finished
 * part into the inventory. Each change to user data is followed by Invalidate, and listeners are
 * told through the delegate fields and events.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.WindowData;
using System;
using System.Collections.Generic;
using Assets.Scripts.GameAnalytics;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Craft
{
    public class CraftPlaceController : MonoBehaviour
    {
        private List<CraftPlaceModel> placeModels;
        /// <summary>
        /// This is false between OnStartLoading and the end of ReinitViews, so Update does not poll
        /// the models while their views are being replaced.
        /// </summary>
        private bool canCheckState;


        /// <summary>
        /// Invoking this opens the craft window for the given part type, because Awake subscribes
        /// OpenCraftDetailWindow to it.
        /// </summary>
        public System.Action<CustomResourceType> OnOpenCraftDetailWindow;
        public event System.Action OnMoveDetailToStorage;
        public System.Action<CustomResourceType> OnSkipCraftTimer;
        public System.Action<CustomResourceType> OnEndCraftDetail;
        public event System.Action OnStartCraftDetail;
        public System.Action OnGradeCraftPlace;

        void Awake()
        {
            placeModels = new List<CraftPlaceModel>();
            placeModels.Add(new CraftPlaceModel(InitCraftModleHelper.GetEngineSetting()));
            placeModels.Add(new CraftPlaceModel(InitCraftModleHelper.GetBodySetting()));
            placeModels.Add(new CraftPlaceModel(InitCraftModleHelper.GetChasissSetting()));
            GameController.LocationController.OnLoadLocation += OnLoadLocationView;
            GameController.LocationController.OnStartLoading += OnStartLoading;
            OnOpenCraftDetailWindow += OpenCraftDetailWindow;
            SetNotificationDetailsParams();
        }

        void Update()
        {
            if (!canCheckState)
            {
                return;
            }
            for (int i = 0; i < placeModels.Count; i++)
            {
                placeModels[i].CheckState();
            }
        }

        private void OpenCraftDetailWindow(CustomResourceType type)
        {
            WindowManager.Open(WindowId.CraftWindow, new CraftWindowData(type));
        }

        void OnDestroy()
        {
            GameController.LocationController.OnLoadLocation -= OnLoadLocationView;
            GameController.LocationController.OnStartLoading -= OnStartLoading;
        }

        private void OnLoadLocationView()
        {
            ReinitViews();
        }

        private void OnStartLoading()
        {
            canCheckState = false;
        }

        public void ReinitViews()
        {
            InitEngineView();
            InitBodyView();
            InitChassisView();

            // Polling resumes only after all three places have their new views.
            canCheckState = true;
        }

        void InitEngineView()
        {
            InitModelView(CustomResourceType.Engine, GetCraftPlaceView(Constants.Tags.ENGINE_CRAFT_PLACE));

        }

        void InitBodyView()
        {
            InitModelView(CustomResourceType.Body, GetCraftPlaceView(Constants.Tags.BODY_CRAFT_PLACE));
        }

        void InitChassisView()
        {
            InitModelView(CustomResourceType.Chassis, GetCraftPlaceView(Constants.Tags.CHASSIS_CRAFT_PLACE));
        }

        void InitModelView(CustomResourceType type, CraftPlaceView view)
        {
            for (int i = 0; i < placeModels.Count; i++)
            {
                if (placeModels[i].Type == type)
                {
                    // The old view is reset before the new one is set, because the same model is
                    // rebound on every location load.
                    placeModels[i].ResetView();
                    placeModels[i].SetView(view);
                }
            }
        }

        public int GetCraftTime(CustomResourceType type, int tier)
        {
            for (int i = 0; i < placeModels.Count; i++)
            {
                if (placeModels[i].Type == type)
                {
                    return placeModels[i].GetCraftTime(tier);
                }
            }

            // A result of -1 means that no place of this type exists.
            return -1;
        }

        CraftPlaceView GetCraftPlaceView(string tag)
        {
            // An object with the tag is expected to exist, because GetComponent is called on the
            // result of the find.
            GameObject obj = GameObject.FindGameObjectWithTag(tag);
            return obj.GetComponent<CraftPlaceView>();

        }

        public CraftPlaceModel GetPlace(CustomResourceType type)
        {
            for (int i = 0; i < placeModels.Count; i++)
            {
                if (placeModels[i].Type == type)
                {
                    return placeModels[i];
                }
            }

            return null;
        }

        public void SkipProgress(ProcessItem item, UseResource skipPrice, bool free = false)
        {
            // A free skip still clears the timer, saves the craft data and raises
            // OnSkipCraftTimer; only the price charge is left out.
            GameController.UserData.craftData.ResetProcessItem(item);
            GameController.UserData.craftData.Invalidate();
            if (!free)
            {
                GameController.ResourceController.UseResource(skipPrice);
                GameController.UserData.playerData.Invalidate();
            }
            OnSkipCraftTimer.SafeInvoke(item.type);
        }

        public void StartCraftDetail(OneCustomResourceConfig selectResource, bool isNotify)
        {
            CraftPlaceModel place = GetPlace(selectResource.type);
            CraftParams craftParams = GameController.Inventory.GetCraftParams(selectResource.tier, selectResource.type);

            // If the price cannot be paid, nothing is charged or recorded and no event fires.
            if (GameController.ResourceController.CanUseResource(craftParams.craftPrice))
            {
                // The GradeTime value is treated as a percentage cut of the base time. For
                // example, time 600 and grade 25 give 600 - 600*25/100 = 450, so endTime is now +
                // 450, and the int cast truncates any fraction.
                int endTime = GameController.CurrentUnixTime + (int) (craftParams.time
                                  - craftParams.time * place.GradeTime.GetValue() / 100f);

                ProcessItem process = new ProcessItem();
                process.endTime = endTime;
                process.detailId = selectResource.GetID();
                process.type = selectResource.type;
                // This stores the duration in seconds, which is 450 in the example above.
                process.lenght = endTime - GameController.CurrentUnixTime;
                process.tierId = selectResource.tier;
                process.fireNotification = isNotify;

                GameController.ResourceController.UseResource(craftParams.craftPrice);
                GameController.UserData.craftData.AddProcessItem(process);
                GameController.UserData.craftData.Invalidate();
                OnStartCraftDetail.SafeInvoke();
            }
        }

        public void SetNotificationDetailsParams()
        {
        }

        /// <summary>
        /// Counts this type's process items whose end time has passed and reports the place as full
        /// when that count reaches the place's grade size.
        /// </summary>
        private bool CheckIfFullCraftPlace(CustomResourceType type)
        {
            int openCount = 0;
            List<ProcessItem> process = GameController.UserData.craftData.GetProcessWithType(type);
            for (int i = 0; i < process.Count; i++)
            {
                if (process[i].endTime <= GameController.CurrentUnixTime)
                {
                    openCount++;
                }
            }
            return openCount >= GetPlace(type).GradableSize.GetValue();
        }

        public bool MoveToInventory(ProcessItem process)
        {
            // The checks run in order: free inventory space first, then an inventory tier at least
            // as high as the part's tier. Each failure opens its own message box and returns
            // false.
            if (GameController.Inventory.IsCanAddToInventory())
            {
                if (GameController.Inventory.Tier.GetValue() >= process.tierId)
                {
                    // The item is removed from the craft data and logged to analytics only when
                    // AddItem succeeds; the move event and the true result follow either way.
                    if(GameController.Inventory.AddItem(process.detailId, process.type))
                    {
                        GameController.UserData.craftData.RemoveProcessItem(process);
                        GameController.UserData.craftData.Invalidate();
                        GAHelper.Instance.DesignEvent(new string[] { "MoveToStorage_id", process.detailId.ToString() });
                    }
                    OnMoveDetailToStorage.SafeInvoke();

                    return true;
                }

                WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData()
                {
                    headerKey = "MessageBox_Header_NoSuitableStorageTier",
                    bodyKey = "MessageBox_Body_NoSuitableStorageTier"
                });
                return false;
            }

            WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData()
            {
                headerKey = "MessageBox_Header_StorageIsFull",
                bodyKey = "NO_FREE_PLACES_IN_STORAGE"
            });

            return false;
        }

        public void FireNotifications()
        {
        }
    }
}
