/*
 * Tracks which manager is active, hires or switches managers, grades the active one up, and pushes
 * its price modifier onto every owned car. Static settings come from ManagersConfig and saved
 * state from ManagersData. Its currentActiveManagerID selects the current entry in those two lists
 * and in managersGradableParams, which holds one entry per configured manager. Raising
 * OnCurrentManagerStateChanged reruns the car update and lets other listeners refresh. Hiring
 * while another manager is active goes through a message box, and the pending ID is held in
 * canHireManagerId until the money button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Engine;
using Object = System.Object;
using Assets.Scripts.Game.PusnNotification;

namespace Assets.Scripts.Game
{
    class ManagerController
    {
        private ManagersData data;
        private ManagersConfig config;

        /// <summary>
        /// Filled once in the constructor in config order and never rebuilt; lookups go by ID.
        /// </summary>
        private List<OneManagerGradableParams> managersGradableParams = new List<OneManagerGradableParams>();

        /// <summary>
        /// ID of a hire waiting for confirmation in the message box; -1 means nothing is pending.
        /// </summary>
        int canHireManagerId = -1;

        public event Action OnCurrentManagerStateChanged;
        public event Action OnManagerHire;

        public OneManager currentManagerSettings
        {
            get; private set;
        } 

        public OneManagerData currentManagerData
        {
            get; private set;
        }

        /// <summary>
        /// True only when the saved active ID matched both a config entry and a saved data entry.
        /// </summary>
        public bool hasCurrentManager
        {
            get { return currentManagerSettings != null && currentManagerData != null; }
        }

        public int CurrentManagerID
        {
            get { return data.currentActiveManagerID; }
        }

        public OneManagerGradableParams currentManagerGradableParams { get; private set; }

        /// <summary>
        /// Building each OneManagerGradableParams may add a saved record for a manager that had
        /// none.
        /// </summary>
        public ManagerController()
        {
            GameController.UserData.OnReloadUserData += UserDataOnOnReloadUserData;
            data = GameController.UserData.managers;
            config = GameController.ConfigManager.ManagersConfig;
            currentManagerSettings =
              config.managers.FirstOrDefault(manager => manager.ID == data.currentActiveManagerID);
            currentManagerData =
                data.managersData.FirstOrDefault(manager => manager.ID == data.currentActiveManagerID);

            for (int i = 0; i < config.managers.Count; i++)
            {
                managersGradableParams.Add(new OneManagerGradableParams(config.managers[i].ID));
            }

            currentManagerGradableParams =
                    managersGradableParams.FirstOrDefault(manager => manager.ID == data.currentActiveManagerID);

            // Registered here, ahead of any listener added later, so car modifiers are rewritten
            // first on every state change.
            OnCurrentManagerStateChanged += OnCurrentManagerStateChangedCallback;


            currentManagerGradableParams =
                     managersGradableParams.FirstOrDefault(manager => manager.ID == data.currentActiveManagerID);

            GameController.instance.OnUISceneLoadedEvent += AfterUISceneLoad;
        }

       

        /// <summary>
        /// Swaps in the reloaded ManagersData and re-resolves the current manager from it; config
        /// and managersGradableParams are kept, and no state-change event is raised.
        /// </summary>
        private void UserDataOnOnReloadUserData()
        {
            data = GameController.UserData.managers;
            currentManagerSettings =
              config.managers.FirstOrDefault(manager => manager.ID == data.currentActiveManagerID);
            currentManagerData =
                data.managersData.FirstOrDefault(manager => manager.ID == data.currentActiveManagerID);
            
            currentManagerGradableParams =
                    managersGradableParams.FirstOrDefault(manager => manager.ID == data.currentActiveManagerID);

            currentManagerGradableParams =
                    managersGradableParams.FirstOrDefault(manager => manager.ID == data.currentActiveManagerID);
        }

        private void AfterUISceneLoad()
        {
           
            CheckUINotification();
        }

        /// <summary>
        /// Copies the current modifier onto each owned car, then calls Invalidate on the inventory
        /// once after the loop.
        /// </summary>
        private void OnCurrentManagerStateChangedCallback()
        {
            foreach (OneReadyCar item in GameController.UserData.inventoryData.cars)
            {
                item.managerPriceModifier = GetManagerModifier();
            }

            GameController.UserData.inventoryData.Invalidate();
        }

        /// <summary>
        /// Turns the shop notification off when a current manager record exists; otherwise the
        /// toggle is left as it is.
        /// </summary>
        void CheckUINotification()
        {
            if (currentManagerData != null)
                GameController.UiNotificationManager.SetNotificationToggle("shop", false);
        }

        void CheckNotificationAfterManagerFire(ViewPathType type)
        {

            if (type == ViewPathType.Shop1)
            {
                CheckUINotification();
            }
        }

        /// <summary>
        /// Returns 1 when no manager is active; otherwise returns the current value of the active
        /// manager's graded price modifier.
        /// </summary>
        public float GetManagerModifier()
        {
            if (!hasCurrentManager)
            {
                return 1f;
            }

            float modifier = currentManagerGradableParams.priceModifier.GetValueFloat();

            return modifier;
        }

        /// <summary>
        /// Returns true only when the hire happens at once. A manager hired before, or one with a
        /// free hire available, is priced at a count of 0 of the same resource type, so an earlier
        /// HirePrice of 500 becomes 0 and passes the check. If the player can't pay, the mini bank
        /// opens. With another manager active, the ID is parked and a confirmation box opens, and
        /// false is returned because the hire happens later in OnFireMessageBoxClick.
        /// </summary>
        public bool TryBuyManager(int ID)
        {
            canHireManagerId = -1;

            OneManager oneManager = config.managers.FirstOrDefault(manager => manager.ID == ID);
            OneManagerData oneManagerData = data.managersData.FirstOrDefault(manager => manager.ID == ID);

            UseResource price = oneManager.HirePrice;

            if (oneManagerData.isHired || GameController.FreeActivitiesController.IsFree(FreeActivityType.ManagerHire, ID))
            {
                UseResource useResourceManagerGrade = new UseResource()
                {
                    count = 0,
                    type = oneManager.HirePrice.type
                };

                price = useResourceManagerGrade;
            }


            if (!GameController.ResourceController.CanUseResource(price))
            {
                GameController.utils.ShowMiniBank(price, "HireManager");
                return false;
            }

            if (hasCurrentManager)
            {
                var fireCost = price;

                canHireManagerId = ID;

                WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData
                {
                    headerKey = "MessageBox_Header_HireFireManager",
                    bodyKey = "MESSAGE_BOX_HIREFIRE_MANAGER",
                    needOKButton = false,
                    needCancleButton = true,
                    needMoneyButton = true,
                    textMoney = "MANAGER_FIRE",
                    price = fireCost,
                    OnMoneyClick = OnFireMessageBoxClick
                });

                return false;

               
            }

            HireManager(ID);

            return true;
        }

        /// <summary>
        /// Hires the parked ID once and resets it to -1, so a repeated click does nothing.
        /// </summary>
        void OnFireMessageBoxClick()
        {
            if (canHireManagerId != -1)
            {
                HireManager(canHireManagerId);

                canHireManagerId = -1;
            }
            
        }

        /// <summary>
        /// First throws if the ID is missing from config or saved data. A free hire uses up the
        /// free activity; otherwise HirePrice is charged only on the first hire. Saved data is
        /// invalidated before both events fire.
        /// </summary>
        void HireManager(int ID)
        {
            data.currentActiveManagerID = ID;

            currentManagerSettings =
                config.managers.First(manager => manager.ID == ID);
            currentManagerData =
                data.managersData.First(manager => manager.ID == ID);

            currentManagerGradableParams =
                     managersGradableParams.FirstOrDefault(manager => manager.ID == ID);


            // Read before isHired is set below, so it tells a first hire from a re-hire for both
            // the charge and the congratulation window.
            bool isWasHiredBefore = currentManagerData.isHired;

            if (currentManagerData == null)
            {
                OneManagerData newData = new OneManagerData()
                {
                    ID = ID
                };
                currentManagerData = newData;
                currentManagerData.isHired = true;
                data.managersData.Add(newData);
            }
            else
            {
                currentManagerData.isHired = true;
            }

            if (GameController.FreeActivitiesController.IsFree(FreeActivityType.ManagerHire, ID))
                GameController.FreeActivitiesController.UseForFree(FreeActivityType.ManagerHire, ID);
            else if (!isWasHiredBefore)
                GameController.ResourceController.UseResource(currentManagerSettings.HirePrice);

            data.Invalidate();
            OnCurrentManagerStateChanged.SafeInvoke();
            OnManagerHire.SafeInvoke();

            GAHelper.Instance.DesignEvent("HireManager_id", "manager_" + ID);

            if (!GameController.TutorialController.isTutorStarted && !isWasHiredBefore)
            {
                SoundsController.instance.PlaySound(SoundEvent.hireManager);
                WindowManager.Open(WindowId.CongratulationWindow,
                                            new CongratulationWindowData
                                            {
                                                Type = CongratulationWindowType.HiredManager,
                                                parameters = new object[] { currentManagerSettings.GetName() }
                                            });
            }

            
        }

        /// <summary>
        /// Turns a multiplier into a whole percent change by truncating: 1.5 gives 1500, then 150,
        /// then 50; 1.234 gives 1234, then 123, then 23; 0.8 gives -20.
        /// </summary>
        public int GetPercentValue(float multiplayer)
        {
            float multiplier = multiplayer * 1000;
            int multiInt = (int)multiplier;

            multiInt /= 10;

            int percent = multiInt - 100;

            return percent;
        }

        /// <summary>
        /// Needs an active manager; the cost comes from its settings at the saved level. A free
        /// grade zeroes the cost and uses up the free activity before the payment check. A positive
        /// cost is paid if affordable; otherwise the mini bank opens and nothing changes.
        /// OnCurrentManagerStateChanged then reapplies car modifiers after the grade.
        /// </summary>
        public void GradeUpCurrentManager()
        {
            UseResource costGradeUpActiveManager = currentManagerSettings.GetResourcePrice(currentManagerData.levelPriceModifier);

            if (GameController.FreeActivitiesController.IsFree(FreeActivityType.ManagerGrade, CurrentManagerID))
            {
                costGradeUpActiveManager.count = 0;
                GameController.FreeActivitiesController.UseForFree(FreeActivityType.ManagerGrade, CurrentManagerID);
            }

            if (costGradeUpActiveManager.count > 0)
            {
                if (GameController.ResourceController.CanUseResource(costGradeUpActiveManager))
                    GameController.ResourceController.UseResource(costGradeUpActiveManager);
                else
                {
                    GameController.utils.ShowMiniBank(costGradeUpActiveManager, "GradeManager");
                    return;
                }
            }

            currentManagerGradableParams.GradeUp();

            OnManagerUpgrade.SafeInvoke();

            GameController.PushManager.UpdateLastUserAction(LastUserAction.ManagerGrade);

            OnCurrentManagerStateChanged.SafeInvoke();

            GAHelper.Instance.DesignEvent("GradeManager_id", "manager_" + data.currentActiveManagerID, currentManagerGradableParams.priceModifier.GetValueFloat().ToString());
        }

        public Action OnManagerUpgrade;

        public OneManagerGradableParams GetManagerGradableData(int id)
        {
            return managersGradableParams.FirstOrDefault(manager => manager.ID == id);
        }

        /// <summary>
        /// True when the manager has no lock list; otherwise true only if GradeController reports
        /// every lock unlocked.
        /// </summary>
        public bool IsManagerUnlockForFire(int id)
        {
            OneManager manager = config.managers.FirstOrDefault(m => m.ID == id);

            if (manager.baseValues.locks != null)
                return GameController.GradeController.IsUnlockAll(manager.baseValues.locks);

            return true;
        }
    }
}
