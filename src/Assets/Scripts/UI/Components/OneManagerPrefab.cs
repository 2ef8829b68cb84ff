/*
 * Drives one manager row in a list. Init finds the manager's config and grade parameters by ID.
 * RefreshData then switches the row between two views: a hired view, with the current and next
 * multiplier and the grade buttons, and a hiring view, with the cost in a locked, no-money or
 * available state. Buying goes through OnBuyButtonClick. Grading goes through the grade
 * component's click event, which is subscribed in Start and removed in OnDestroy. Init must run
 * before RefreshData or either click handler, because they all read the manager config and its
 * grade parameters.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.UI.Components
{
    public class OneManagerPrefab : MonoBehaviour
    {



        [SerializeField]
        private UILocale name;

        [SerializeField]
        private GameObject hireGroup;

        [SerializeField]
        private GameObject upgradeGroup;

        [SerializeField]
        private Image icon;



        [SerializeField]
        private Button hireBtn;

        [SerializeField]
        GameObject costText;
        [SerializeField]
        GameObject greyCostText;

        [SerializeField]
        private GameObject hiredIcon;

        [SerializeField]
        private UILocale multiplyerValue;

        [SerializeField]
        private RectTransform InfoImage;

        [SerializeField]
        private TutorTargetButton tutorHireButton;

        [SerializeField]
        private UILocale currentMultiplayerValue;

        [SerializeField]
        private UILocale nextMultiplayerValue;

        [SerializeField]
        private GameObject arrowObject;

        [SerializeField] private UniversalResourceDrawer hireResource;

        [SerializeField] private GradeComponent gradeComponent;
        /// <summary>
        /// Config ID of the manager shown in this row. It is set by Init and compared with the
        /// controller's current manager ID to decide whether the row shows as hired.
        /// </summary>
        private int ID;
        OneManager manager;

        OneManagerGradableParams managerGradableParams;

        private void Start()
        {
            // Forces unit scale on start, whatever scale the instance had before.
            transform.localScale = Vector3.one;
            // The subscription is made in Start and paired with the removal in OnDestroy, so a
            // grade click that arrives before Start is not handled.
            gradeComponent.OnGradeButtonClick += OnGradeButtonClick;
        }

        private void OnDestroy()
        {
            gradeComponent.OnGradeButtonClick -= OnGradeButtonClick;
        }

        public void Init(int ID, int num)
        {
            this.ID = ID;

            // FirstOrDefault returns null when no config has this ID; that case is only logged
            // further down.
            manager = GameController.ConfigManager.ManagersConfig.managers.FirstOrDefault((OneManager managerConfig) =>
            {
                return managerConfig.ID == ID;
            });

            managerGradableParams = GameController.ManagerController.GetManagerGradableData(ID);

            // The tutorial target name is built from num, not from ID; for example, num 2 gives
            // "OneManager2_Hire".
            tutorHireButton.ID = string.Format("OneManager{0}_Hire", num);
            tutorHireButton.Init();

            // The tutorial button is already set up before this check, so it is initialised even
            // when the manager config is missing.
            if (manager == null)
            {
                Debug.LogErrorFormat("Cannot load manager {0}", ID);
                return;
            }
        }

        public void OnBuyButtonClick()
        {
            // In this class only MakePanelLock switches the info image on. An active image
            // therefore means the row is locked, and a balloon anchored to it lists the locks
            // instead of attempting a purchase.
            if (InfoImage.gameObject.activeSelf)
            {
                BalloonManager.Open(InfoImage.GetComponent<RectTransform>(),
                    "NEED_TO_HIRE",
                    GameController.GradeController.GetAllLocks(manager.baseValues.locks),
                    manager.baseValues.locks,
                    BallonDirection.Right);
            }
            else
            {
                var purchaseResult = GameController.ManagerController.TryBuyManager(ID);
                if (purchaseResult)
                {
                    // After a successful purchase the row switches straight to the hired view
                    // without a full RefreshData.
                    MakePanelHired();
                }
            }
        }

        public void OnGradeButtonClick()
        {

            // Uses the price of the next grade, one above the price modifier's current level; at
            // level 2, for example, the grade-3 price is read.
            UseResource hireValue = manager.GetGrades().GetByGradeLevel(managerGradableParams.priceModifier.GetLevel() + 1).gradePrice;

            // When the grade is free, the affordability check uses a zero count of the same
            // resource type; otherwise it uses a copy of the grade price.
            UseResource hireValueCopy = (GameController.FreeActivitiesController.IsFree(FreeActivityType.ManagerGrade, ID)) ? new UseResource() { count = 0, type = hireValue.type } : new UseResource(hireValue);

            if (GameController.ResourceController.CanUseResource(hireValueCopy))
            {
                // Grades the controller's current manager rather than looking one up by this row's
                // ID, then redraws the row.
                GameController.ManagerController.GradeUpCurrentManager();
                RefreshData();
            }
            else
            {
                // When the resource is short, the mini bank opens with the full grade price, not
                // the zeroed copy, tagged with "UpgradeManager_" plus the manager ID.
                GameController.utils.ShowMiniBank(hireValue, "UpgradeManager_" + manager.ID, false, null);
            }
        }


        private void FillCurrentManagerInfo()
        {
            var data = GameController.ManagerController.currentManagerData;



            // The max-level test reads the level from currentManagerData, not from this row's
            // parameters. At max level the arrow and the next value are hidden and only the
            // current value is shown.
            bool isMaxLevel = managerGradableParams.priceModifier.GetMaxLevel() <= data.levelPriceModifier;

            if (!isMaxLevel)
            {
                // GetPercentValue turns the modifier's float value into the int passed to the
                // label.
                int currentValue = GameController.ManagerController.GetPercentValue(managerGradableParams.priceModifier.GetValueFloat());

                currentMultiplayerValue.SetParams(currentValue);

                arrowObject.SetActive(true);
                nextMultiplayerValue.gameObject.SetActive(true);

                int nextValue = GameController.ManagerController.GetPercentValue(managerGradableParams.priceModifier.GetValueByNextLevelFloat());

                nextMultiplayerValue.SetParams(nextValue);
            }
            else
            {
                arrowObject.SetActive(false);
                int value = GameController.ManagerController.GetPercentValue(managerGradableParams.priceModifier.GetValueFloat());

                currentMultiplayerValue.SetParams(value);
                nextMultiplayerValue.gameObject.SetActive(false);
            }
        }

        public void RefreshData()
        {
            name.SetNewToken(manager.GetName());

            var gameSprite = GameController.IconsManager.GetIcon(manager.GetIcon());

            icon.sprite = gameSprite;

            // There is a single current manager ID, so at most one row at a time takes the hired
            // view.
            bool hiredCurrentManager = GameController.ManagerController.CurrentManagerID == this.ID;

            if (hiredCurrentManager)
            {
                MakePanelHired();
            }
            else
            {
                MakePanelAvailableForHiring();
                // The buy panel is refreshed only for rows that are not hired.
                RefreshBuyPanel();   
            }
        }

        void RefreshBuyPanel()
        {


            var hireValue = manager.HirePrice;

            bool canBuy = GameController.ResourceController.CanUseResource(hireValue);
            // The lock is checked before money, so a locked manager shows the locked state even
            // when it is affordable.
            bool isManagerUnlock = GameController.ManagerController.IsManagerUnlockForFire(managerGradableParams.ID);

            if (!isManagerUnlock)
                MakePanelLock();
            else
            if (!canBuy)
            {
                MakePanelNoMoney();
            }
            else
            {
                MakePanelAvailable();
            }

            // A manager bought before, or one whose hire is free, is drawn with a zero count of
            // the same resource type. The canBuy check above has already used the full hire price.
            if (GameController.UserData.managers.AlreadyByManager(manager.ID) || GameController.FreeActivitiesController.IsFree(FreeActivityType.ManagerHire, ID))
            {
                hireValue = new UseResource()
                {
                    type = manager.HirePrice.type,
                    count = 0
                };
            }

            hireResource.Draw(hireValue);
        }

        void MakePanelNoMoney()
        {
            costText.SetActive(true);
            greyCostText.SetActive(false);
            SetButtonTriggers(false);

            InfoImage.gameObject.SetActive(false);
        }

        void MakePanelAvailable()
        {
            costText.SetActive(true);
            greyCostText.SetActive(false);
            SetButtonTriggers(false);

            InfoImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Locked state: grey cost text, the info image switched on (which turns OnBuyButtonClick
        /// into the balloon) and the lock animation triggers.
        /// </summary>
        void MakePanelLock()
        {
            costText.SetActive(false);
            greyCostText.SetActive(true);
            InfoImage.gameObject.SetActive(true);
            SetButtonTriggers(true);
        }

        void MakePanelHired()
        {
            hireGroup.SetActive(false);
            upgradeGroup.SetActive(true);
            hiredIcon.SetActive(true);

            // Current multiplier info and the grade list are filled only in the hired view.
            FillCurrentManagerInfo();
            FillGradeList();
        }

        void MakePanelAvailableForHiring()
        {
            hireGroup.SetActive(true);
            upgradeGroup.SetActive(false);

            multiplyerValue.SetParams(GameController.ManagerController.GetPercentValue(managerGradableParams.priceModifier.GetValueFloat()));

            hiredIcon.SetActive(false);
        }

        void FillGradeList()
        {
            var isFreeGrade = GameController.FreeActivitiesController.IsFree(FreeActivityType.ManagerGrade, ID);
            // The grade component receives the grade table, the current price-modifier level and
            // whether the next grade is free.
            gradeComponent.FillButtonState(manager.GetGrades(), managerGradableParams.priceModifier.GetLevel(), isFreeGrade);
        }

        void SetButtonTriggers(bool isLock)
        {
            // Swaps the normal trigger name by lock state. The other state's normal trigger is
            // reset before the new one is set, so a trigger still pending from the previous state
            // cannot fire as well.
            hireBtn.animationTriggers.normalTrigger = (!isLock) ? "Normal" : "NormalLockButtonState";
            hireBtn.animator.ResetTrigger((isLock) ? "Normal" : "NormalLockButtonState");
            hireBtn.animator.SetTrigger(hireBtn.animationTriggers.normalTrigger);

            // The highlighted and pressed names are only stored on the button; they take effect on
            // its next transitions.
            hireBtn.animationTriggers.highlightedTrigger = (!isLock) ? "Highlighted" : "HiglightedLock";
            hireBtn.animationTriggers.pressedTrigger = (!isLock) ? "Pressed" : "PressedLock";
        }
    }
}
