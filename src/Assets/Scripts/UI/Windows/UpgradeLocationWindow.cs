/*
 * Window for upgrading the player's location. It lists one item per grade affector from the
 * location config and uses a grade button that spends the next grade's price. CreateWindow must
 * run in order: it creates the item list, takes the location controller, caches the price, fills
 * the button and builds the items. GradeButtonListener then picks one of three outcomes: grade
 * now, ask for more resources, or report the maximum level. Grading closes this window and opens a
 * congratulation window.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using System.Collections.Generic;
using Assets.Scripts.GameAnalytics;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    public class UpgradeLocationWindow : BaseWindow
    {
        private LocationController locationController;

        [SerializeField]
        private Transform itemsContainer;

        [SerializeField]
        private GameObject gradeItem;

        private List<GradeLocationItem> GradeLocationItems;
        /// <summary>
        /// Set only by SetPrice, and only when the location can still grade; the listener checks
        /// CanGrade before using it.
        /// </summary>
        private UseResource gradePrice;

        [SerializeField]
        private GradeComponent GradeButton;

        private void Awake() {
            GradeButton.OnGradeButtonClick += OnGradeButtonClick;
        }

        private void OnDestroy() {
            GradeButton.OnGradeButtonClick -= OnGradeButtonClick;
        }

        private void OnGradeButtonClick() {
            GradeButtonListener();
        }

        /// <summary>
        /// The price must be cached before the button is used, and the list must exist before
        /// InitItems walks it.
        /// </summary>
        public override void CreateWindow() {
            base.CreateWindow();
            GradeLocationItems = new List<GradeLocationItem>();
            locationController = GameController.LocationController;
            SetPrice();
            InitGradeButton();
            InitWindow();
            GAHelper.Instance.DesignEvent(new string[] {"GradeLocationOpened"});
        }

        private void InitGradeButton() {
            GradeButton.FillButtonState<OneParamGrade>(GameController.ConfigManager.LocationConfig.grades, GameController.UserData.locationData.gradeLevel);
        }

        private void SetPrice () {
            if (locationController.CanGrade ()) {
                gradePrice = GameController.ConfigManager.LocationConfig.grades.GetByGradeLevel(GameController.UserData.locationData.gradeLevel + 1).gradePrice;
            }
        }

        private void InitWindow() {
            InitItems();
        }

        /// <summary>
        /// Items from a previous build are destroyed and the container emptied first, so repeated
        /// calls never stack items. Each new item is initialised with its affector and the lock for
        /// the next level (current level + 1), and its click is routed to GradeClickAction.
        /// </summary>
        private void InitItems() {
            for (int j = 0; j < GradeLocationItems.Count; j++) {
                GradeLocationItems[j].Destroy();
            }
            GradeLocationItems.Clear();

            GameController.utils.ClearChildren(itemsContainer, true);

            int curLevel = locationController.Data.gradeLevel;
            List<IGradeAffector> list = GameController.GradeController.GetAffectors(GameController.ConfigManager.LocationConfig.windowItems);

            if (list != null) {
                for (int i = 0; i < list.Count; i++) {
                    var newGradeItem = ObjectPool.Instantiate(gradeItem, Vector3.zero, Quaternion.identity, false);
                    newGradeItem.transform.SetParent(itemsContainer);
                    GradeLocationItem gradeLocationItemScript = newGradeItem.GetComponent<GradeLocationItem>();
                    gradeLocationItemScript.Init(list[i], locationController.GetLock(curLevel + 1, list[i].GetType()));
                    gradeLocationItemScript.gradeClickAction += GradeClickAction;
                    GradeLocationItems.Add(gradeLocationItemScript);
                }
            }
        }

        /// <summary>
        /// A click on any item refreshes the state of every item, then rechecks the UI notification
        /// for money.
        /// </summary>
        private void GradeClickAction() {
            for (int i = 0; i < GradeLocationItems.Count; i++) {
                GradeLocationItems[i].UpdateState();
            }
            locationController.CheckUiNotification(TypeResources.Money);
        }

        /// <summary>
        /// When asset bundles still need loading, GradeLocation is passed to the loading dialog as
        /// its callback, and LoadNewLevel is called only on the direct path. An unaffordable price
        /// opens the mini bank. A location that can no longer grade gets a max-level message box.
        /// </summary>
        public void GradeButtonListener() {
            if (locationController.CanGrade()) {
                if (GameController.ResourceController.CanUseResource(gradePrice)) {
                    if (GameController.utils.IsNeeedLoadingAssets()) {
                        GameController.utils.ShowLoadingBundleDialog(GradeLocation);
                    } else {
                        GradeLocation();
                        locationController.LoadNewLevel();
                    }
                } else {
                    GameController.utils.ShowMiniBank(gradePrice, "GradeLocation");
                }
            } else {
                Assets.Scripts.UI.WindowManager.WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData {
                    headerKey = "MessageBox_Header_Location_Max_Level",
                    bodyKey = "MessageBox_Body_Location_Max_Level"
                });
            }
        }

        /// <summary>
        /// The price is spent before the location is graded. The level for the congratulation
        /// window is read after that call, so it reflects whatever level the grade leaves. The rate
        /// prompt is shown last.
        /// </summary>
        private void GradeLocation () {
            GAHelper.Instance.DesignEvent(new string[] {"GradeLocationClosed", "GradeButton"});
            GameController.ResourceController.UseResource(gradePrice);
            locationController.GradeLocation();
            Close();
            Assets.Scripts.UI.WindowManager.WindowManager.Open(WindowId.CongratulationWindow, 
                new CongratulationWindowData{
                    Type = CongratulationWindowType.GradeLocation,
                    parameters = new object[] {locationController.Data.gradeLevel}
                });
                GameController.RateController.ShowRate();
        }

        /// <summary>
        /// Destroys the items and clears the container in the same way as InitItems.
        /// </summary>
        public override void Destroy () {
            for (int j = 0; j < GradeLocationItems.Count; j++) {
                GradeLocationItems[j].Destroy();
            }
            GameController.utils.ClearChildren(itemsContainer, true);
            GradeLocationItems.Clear();
        }

        /// <summary>
        /// Logs the close-button event, then closes the window.
        /// </summary>
        public void CloseButtonListener () {
            GAHelper.Instance.DesignEvent(new string[] {"GradeLocationClosed", "ClosePopupButton"});
            Close();
        }
    }
}
