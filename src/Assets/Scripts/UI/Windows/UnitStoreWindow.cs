/*
 * Window that lists gradable units for hire and upgrade, and shows the hired-unit count against
 * the player's limit. Awake builds a pool of preview panels and subscribes to unit events, and
 * OnDestroy undoes those subscriptions. CreateWindow reads the workplace from the window data,
 * rebuilds the grid and refreshes the titles. An upgrade-all button sums the next-grade prices of
 * every hired unit that can still grade, and upgrades those units in order until one is
 * unaffordable.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.ListPool.UnitWindowPool;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows {
    public class UnitStoreWindow : BaseWindow {
        [SerializeField]
        private GameObject unitPreviewPanelPrefab;
        [SerializeField]
        private UILocale unitCountLocale;
        [SerializeField]
        private GameObject emptySlotPanel;
        [SerializeField]
        private RectTransform Grid;
        private List<OneUnitParams> unitParams;
        /// <summary>
        /// Workplace the window was opened for, copied from the window data in CreateWindow and
        /// passed to every preview panel; -1 until then.
        /// </summary>
        private int workplaceID = -1;

        [SerializeField]
        private float RecruitmentHeight;
        [SerializeField]
        private float UpgradeHeight;

        [SerializeField]
        private RectTransform ListTransform;

        private UnitStoreCreator storePoolCreator;

        private UnitStoreDestroyer storePoolDestroyer;

        [SerializeField]
        private GameObject buttonsContainer;
        [SerializeField]
        private MoneyButton upgradeAllUnitsButton;
        [SerializeField]
        private UILocale bottomTitle;

        private UnitStorePool storePool;

        private int currentTab = -1;

        /// <summary>
        /// Subscriptions made here are removed in OnDestroy, so handlers never outlive the window.
        /// Preview panels come from the pool and are handed back to it, so they are reused instead
        /// of rebuilt each time the tab refreshes.
        /// </summary>
        private void Awake() {
            unitParams = GameController.ConfigManager.UnitsSettings.UnitParams;

            upgradeAllUnitsButton.OnClick += OnClickUpgradeAllUnits;

            GameController.UnitController.OnCustomUnitGrade += OnUpgradeUnit;

            GameController.UnitController.OnUnitStateChanged += InitUnitsCount;

            storePoolCreator = new UnitStoreCreator(unitPreviewPanelPrefab);
            storePoolDestroyer = new UnitStoreDestroyer();
            storePool = new UnitStorePool(storePoolCreator, storePoolDestroyer, 20);
            storePool.PreinitPool(20);
        }

        private void OnGradeClick() {
            FillTitleContainer();
        }

        private void OnDestroy() {
            GameController.UnitController.OnCustomUnitGrade -= OnUpgradeUnit;
            upgradeAllUnitsButton.OnClick -= OnClickUpgradeAllUnits;

            GameController.UnitController.OnUnitStateChanged -= InitUnitsCount;
        }

        public override void CreateWindow() {
            UnitStoreWindowData windowData = (UnitStoreWindowData) WindowData;
            workplaceID = windowData.workplaceID;

            // Reset on every opening before the grid is rebuilt.
            currentTab = -1;
            InitStoreTab();
            FillTitleContainer();
        }

        /// <summary>
        /// Both arguments are ignored; any unit state change only refreshes the hired and maximum
        /// counts.
        /// </summary>
        private void InitUnitsCount(Unit unit, int workplaceID) {
            FillTitleContainer();
        }

        /// <summary>
        /// Sends the unit id and new level as a design event, then recomputes the upgrade-all
        /// price, since that unit's next grade now costs something different.
        /// </summary>
        private void OnUpgradeUnit (int unitId, int unitLevel) {
            GAHelper.Instance.DesignEvent(new string[]{"UnitUpgrade_id", "unit_" + unitId, unitLevel.ToString()});
            FillBottom();
        }

        /// <summary>
        /// Passing false does nothing; only true clears the grid.
        /// </summary>
        public void OpenCustomizeTab (bool value) {
            if (value) {
                InitCustomasationTab();
            }
        }

        private void InitCustomasationTab() {
            GameController.utils.ClearChildren(Grid.transform, true);
        }

        private void FillBottom() {
            FillGradeButton();
        }

        /// <summary>
        /// The button is hidden first and shown again only when the total is positive. For example,
        /// two hired units whose next grades cost 100 and 250 give a price of 350. The button then
        /// shows 350 in the resource type of the last such unit. With no gradable unit the price
        /// stays 0, so gradePrice is never read while null.
        /// </summary>
        private void FillGradeButton() {
            upgradeAllUnitsButton.gameObject.SetActive(false);

            UseResource gradePrice = null;
            int price = 0;
            for (int i = 0; i < GameController.UnitController.HiredUnits.Count; i++) {
                Unit unit = GameController.UnitController.HiredUnits[i];
                if (unit.IsHired && unit.IsCanGrade()) {
                    price += unit.UnitParam.producedResource.GetByGradeLevel(unit.UnitData.resourceLevel + 1).gradePrice.count;
                    gradePrice = unit.UnitParam.producedResource.GetByGradeLevel(unit.UnitData.resourceLevel + 1).gradePrice;
                }
            }

            if (price > 0) {
                upgradeAllUnitsButton.gameObject.SetActive(true);
                upgradeAllUnitsButton.FillButton(new UseResource() {
                    type = gradePrice.type,
                    count = price
                });
            }
        }

        /// <summary>
        /// Units are upgraded in list order. At the first one whose price can't be paid, the mini
        /// bank opens for that price and the loop stops, so units before it stay upgraded and the
        /// rest are left as they were. The tab is rebuilt afterwards to show the new levels and
        /// button price.
        /// </summary>
        private void OnClickUpgradeAllUnits() {
            for (int i = 0; i < GameController.UnitController.HiredUnits.Count; i++) {
                Unit unit = GameController.UnitController.HiredUnits[i];
                if (unit.IsHired && unit.IsCanGrade()) {
                    UseResource resource = unit.UnitParam.producedResource.GetByGradeLevel(unit.UnitData.resourceLevel + 1).gradePrice;
                    if (GameController.ResourceController.CanUseResource(resource)) {
                        GameController.UnitController.UpgradeUnit(unit);
                    } else {
                        GameController.utils.ShowMiniBank(resource, "UnitGradeAllButton");
                        break;
                    }
                }
            }
            InitStoreTab();
        }

        /// <summary>
        /// Existing panels are cleared before new ones are drawn, so the grid holds exactly one
        /// panel per entry in GradableDatas, in list order. The list index is passed to each panel
        /// as its number.
        /// </summary>
        private void InitStoreTab() {
            FillBottom();

            GAHelper.Instance.DesignEvent(new string[]{"HireUnitOpened_id"});
            ClearChilds();
  
            for (int i = 0; i < GameController.UnitController.GradableDatas.Count; i++) {                
                UnitPreviewPanel panel = storePool.GetObject();

                panel.gameObject.SetActive(true);
                // SetParent keeps world scale by default, which can change the local scale, so the
                // scale is reset to one after reparenting.
                panel.transform.SetParent(Grid.transform);
                panel.transform.SetAsLastSibling();
                panel.transform.localScale = Vector3.one;
                InitOnePreviewPanel(panel, GameController.UnitController.GradableDatas[i], GameController.UnitController.GradableDatas[i].UnitData.IsHired, i);
            }
        }

        /// <summary>
        /// Object.Destroy takes effect only after the current frame, so destroying empty-slot
        /// panels here does not shift the child indices this loop walks.
        /// </summary>
        private void ClearChilds() {
            for (int i = 0; i < Grid.transform.childCount; ++i) {
                UnitUpgradePanel panel = Grid.transform.GetChild(i).GetComponent<UnitUpgradePanel>();
                EmptySlotPanel emptySlotPanel = Grid.transform.GetChild(i).GetComponent<EmptySlotPanel>();

                if (emptySlotPanel != null) {
                    Destroy(emptySlotPanel.gameObject);
                }

                UnitPreviewPanel unitPanel = Grid.transform.GetChild(i).GetComponent<UnitPreviewPanel>();

                // Only active preview panels go back to the pool.
                if (unitPanel != null && unitPanel.gameObject.activeSelf) {
                    storePool.Release(unitPanel);
                }
            }
        }

        private void InitOnePreviewPanel(UnitPreviewPanel panel, UnitGradableData data, bool isHired, int num) {
            panel.Init(data, workplaceID, isHired, num);
        }

        public override void BackButtonProcesseor() {
            Close();
        }

        /// <summary>
        /// For example, 3 hired units with a limit of 5 give the count label the parameters (3, 5)
        /// and the bottom title the parameter 3.
        /// </summary>
        private void FillTitleContainer() {       
            int maxUnitCount = GameController.Player.UnitsCounts.GetValue();
            int hiredUnitsCount = GameController.UnitController.HiredUnits.Count;
            unitCountLocale.SetParams(hiredUnitsCount, maxUnitCount);
            bottomTitle.SetParams(hiredUnitsCount);
        }
    }

    /// <summary>
    /// Arguments CreateWindow expects in WindowData; the cast there fails if another data type is
    /// passed.
    /// </summary>
    internal class UnitStoreWindowData : BaseWindowData {
        public int workplaceID = -1;
        public int tabNum;
    }
}
