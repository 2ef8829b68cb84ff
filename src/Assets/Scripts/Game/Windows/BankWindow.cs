/*
 * Shows a shop list of purchase plates for one resource type, taken from the window data passed
 * in. CreateWindow logs an analytics event, regenerates and caches the bank collection, then lays
 * out the list. For energy it hides the tabs and draws the list directly. For other types it shows
 * the tabs and selects one that matches the data type. DrawWindow rebuilds the content container
 * from the cached collection. A saved-state flag set by resource plates stops CheckToggle from
 * changing tabs until the window is closed or reset.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.IAP;
using Assets.Scripts.UI.Components.Bank;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.WindowData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// Window for select BUCKS
    /// </summary>
    public class BankWindow : BaseWindow
    {
        #region Field

        private const string OPEN_BUCKS_WINDOW_TOAST = "OPEN_BUCKS_WINDOW_TOAST";
        private const string OPEN_DETAILS_WINDOW_TOAST = "OPEN_DETAILS_WINDOW_TOAST";
        /// <summary>
        /// Sizes for resizedList: the energy layout is 1420 high, 66 more than the 1354 tabbed
        /// layout, and it drops the 98 top padding that the tabbed layout uses.
        /// </summary>
        private const int NORMAL_HEIGHT = 1354;
        private const int WIDTH = 948;
        private const int ENERGY_HEIGHT = 1420;
        private const int CONTENT_PADDING = 98;
        /// <summary>
        /// Filled with the enum name, so Credits gives the token BankWindow_Credits_Title.
        /// </summary>
        private const string TITLE_TEMPLATE = "BankWindow_{0}_Title";
        [SerializeField]
        /// <summary>
        /// Prefab for bucks Plate
        /// </summary>
        private GameObject moneyPrefab;

        [SerializeField]
        /// <summary>
        /// Prefab for soft resource Plate
        /// </summary>
        private GameObject resourcePrefab;

        [SerializeField]
        /// <summary>
        /// Container for content
        /// </summary>
        private Transform contentContainer;

        [SerializeField]
        /// <summary>
        /// Toggle for Bucks switch
        /// </summary>
        private Toggle BucksToggle;

        [SerializeField]
        /// <summary>
        /// Toggle for Details switch
        /// </summary>
        private Toggle GearsToggle;

        [SerializeField]
        /// <summary>
        /// Toggle for Credits switch
        /// </summary>
        private Toggle CreditsToggle;

        [SerializeField]
        /// <summary>
        /// Controller for Bank/FuelBank rotation
        /// </summary>
        private UI.Components.Bank.BankRotationController rotationController;

        /// <summary>
        /// Type of data - bucks/details/credits
        /// </summary>
        private WindowData.BankWindowData data;

        /// <summary>
        /// Bank collection with discounts
        /// </summary>
        private BankCollection bankCollection;


        /// <summary>
        /// Set through SavedStateListener by resource plates; while it is true, CheckToggle leaves
        /// the tabs as they are. CloseWindow and ResetState clear it.
        /// </summary>
        private bool isSaveState;

        /// <summary>
        /// Plates built by the last DrawWindow call, destroyed before the next rebuild.
        /// </summary>
        private List<IBankPlate> plates;

        [SerializeField]
        private RectTransform resizedList;
        [SerializeField]
        private GameObject toggleContainer;
        [SerializeField]
        private UILocale titleLocale;
        #endregion

        #region Public Methods

        /// <summary>
        /// Create window
        /// </summary>
        public override void CreateWindow()
        {
            // The window parameters must be BankWindowData: any other type makes the cast give
            // null, and reading data.Type on the next line then throws.
            data = pg as WindowData.BankWindowData;

            titleLocale.SetNewToken(string.Format(TITLE_TEMPLATE, data.Type.ToString("g")));

            if (data.Type == TypeResources.Money)
            {
                GAHelper.Instance.DesignEvent(new string[] { "BucksBankShow", data.BucksEntity });
                // Only opens that do not come from the top panel go through the controller's
                // forced-open handling and show the bucks toast.
                if (!data.BucksEntity.Equals("Top Panel"))
                {
                    GameController.BankController.OnForceOpenBank();
                    GameController.instance.ShowNotification(OPEN_BUCKS_WINDOW_TOAST, null);
                }
            }
            else
            {
                GAHelper.Instance.DesignEvent(new string[] { data.Type.ToString("g") + "_BankShow", data.BucksEntity });
            }

            // Packs and discounts are regenerated before any drawing, so DrawWindow always reads a
            // fresh collection.
            UpdateBankCollections();
            if (data.Type != TypeResources.Energy)
            {
                rotationController.IsFuelBankOpen = false;
                resizedList.sizeDelta = new Vector2(WIDTH, NORMAL_HEIGHT);
                contentContainer.gameObject.GetComponent<VerticalLayoutGroup>().padding.top = CONTENT_PADDING;
                toggleContainer.SetActive(true);
                // This branch does not call DrawWindow; for tabbed types the list is drawn by the
                // toggle listeners when CheckToggle turns a tab on.
                CheckToggle();
            }
            else
            {
                rotationController.IsFuelBankOpen = true;
                rotationController.ShowEnergyVideoPanel();
                contentContainer.gameObject.GetComponent<VerticalLayoutGroup>().padding.top = 0;
                resizedList.sizeDelta = new Vector2(WIDTH, ENERGY_HEIGHT);
                toggleContainer.SetActive(false);
                // Energy has no tab, so its list is drawn here directly.
                DrawWindow(data.Type);
            }

            rotationController.CheckRotation();
        }

        public override void UpdateData(BaseWindowData windowData)
        {
            base.UpdateData(windowData);
            // Replaces the data without regenerating collections or logging analytics. The tab is
            // then reselected unless a plate has set the saved state.
            data = windowData as WindowData.BankWindowData;
            CheckToggle();
        }

        #endregion

        /// <summary>
        /// Cache bank collection with discounts and other
        /// </summary>
        private void UpdateBankCollections()
        {
            GameController.BankController.GenerateBankIAPs();
            GameController.BankController.GenerateResourcePacks(TypeResources.Details, false);
            GameController.BankController.GenerateResourcePacks(TypeResources.Credits, false);
            GameController.BankController.GenerateResourcePacks(TypeResources.Energy, false);
            bankCollection = GameController.BankController.GetBankIAPs();
        }

        /// <summary>
        /// Draw bank window
        /// </summary>
        /// <param name="type"></param>
        private void DrawWindow(TypeResources type)
        {
            ICollection collection = null;
            GameObject prefab = null;

            // Bucks use the list of IAP ids with the bucks prefab; every other type reads its pack
            // list from resourcePacks and uses the resource prefab.
            if (type == TypeResources.Money)
            {
                collection = bankCollection.iaps;
                prefab = moneyPrefab;
            }
            else
            {
                collection = bankCollection.resourcePacks[type];
                prefab = resourcePrefab;
            }
            // Old plates are destroyed and the container is cleared before the rebuild, and the
            // content is moved back to its origin so the list starts at the top.
            if (plates != null && plates.Count > 0)
            {
                for (int i = 0; i < plates.Count; i++)
                {
                    plates[i].Destroy();
                }
            }
            plates = new List<IBankPlate>(6);
            GameController.utils.ClearChildren(contentContainer, true);
            contentContainer.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            IBankPlate plate = null;

            // The same index i is passed to GetIcon and used to read the discount and id lists, so
            // those must have at least as many entries as collection.
            for (int i = 0; i < collection.Count; i++)
            {
                GameObject _prefab = ObjectPool.Instantiate(prefab, Vector3.zero, Quaternion.identity, false);
                _prefab.transform.SetParent(contentContainer);

                if (type == TypeResources.Money)
                {
                    plate = _prefab.GetComponent<BucksBankPlate>();

                    // A discount of -1 marks a doubled bonus. For example, -1 gives Mult2 with
                    // isGold false, while a discount of 20 gives Value with isGold true.
                    BonusType bonusType = bankCollection.discounts[i] == -1 ? BonusType.Mult2 : BonusType.Value;

                    plate.Init(new IapPlateData()
                    {
                        bonusType = bonusType,
                        isGold = bonusType == BonusType.Value,
                        icon = GameController.ConfigManager.IAPConfig.GetIcon(TypeResources.Money, i).bankIcon,
                        id = bankCollection.iaps[i],
                        discount = bankCollection.discounts[i],
                        placeEntity = data.BucksEntity
                    });
                }
                else
                {
                    plate = _prefab.GetComponent<GearsBankPlate>();
                    // Resource plates get SavedStateListener, so they can freeze the current tab.
                    plate.Init(new SoftPlateData()
                    {
                        icon = GameController.ConfigManager.IAPConfig.GetIcon(type, i).bankIcon,
                        discount = bankCollection.resourceDiscounts[type][i],
                        id = bankCollection.resourcePacks[type][i],
                        savedState = SavedStateListener,
                        ClickAction = ClickAction
                    });
                    plates.Add(plate);
                }
            }
        }

        private void ClickAction()
        {
        }

        #region Toggle

        public void BucksToggleListener(bool value)
        {
            // Only a toggle that turns on redraws the list; the toggle that turns off in the same
            // switch does nothing.
            if (value)
            {
                DrawWindow(TypeResources.Money);
            }
        }

        public void GearsToggleListener(bool value)
        {
            if (value)
            {
                DrawWindow(TypeResources.Details);
            }
        }

        public void CreditsToggleListener(bool value)
        {
            if (value)
            {
                DrawWindow(TypeResources.Credits);
            }
        }

        private void CheckToggle()
        {
            // A saved state keeps the tab the user is on.
            if (isSaveState)
            {
                return;
            }

            BucksToggle.isOn = false;
            GearsToggle.isOn = false;
            CreditsToggle.isOn = false;

            switch (data.Type)
            {
                case TypeResources.Credits:
                    CreditsToggle.isOn = true;
                    break;
                case TypeResources.Details:
                    GearsToggle.isOn = true;
                    break;
                // Money, Energy and any other type fall through to here and select the bucks tab.
                default:
                    BucksToggle.isOn = true;
                    break;
            }
        }

        private void SavedStateListener(bool saved)
        {
            isSaveState = saved;
        }
        #endregion

        #region BaseWindow overrides

        #endregion

        #region BaseComponent overrides

        /// <summary>
        /// Destroy window
        /// </summary>
        public override void Destroy()
        {
        }

        /// <summary>
        /// Close window
        /// </summary>
        public void CloseWindow()
        {
            // Cleared before closing, so the next open selects the tab from its data again.
            isSaveState = false;
            Close();
        }

        public override void ResetState()
        {
            base.ResetState();
            isSaveState = false;
        }

        #endregion
    }
}
