/*
 * Panel that shows one unit's current production and billing time and, below the maximum grade,
 * its next-level values, with a button to buy the next grade. Init stores the unit, subscribes to
 * the button and draws the panel. Deinit removes the subscription. FillInfo redraws only when the
 * given id matches the panel's own, so callers can pass any unit id to every panel.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.UI.Windows {
    public class UnitUpgradePanel : MonoBehaviour {
        [SerializeField]
        private UILocale currentTime;
        [SerializeField]
        private UILocale afterTime;

        [SerializeField]
        private GameObject nextState;
        [SerializeField]
        private GameObject nextStateDash;

        [SerializeField]
        private UILocale slotInfo;
               
        [SerializeField]
        private GradeComponent gradeButton;

        /// <summary>
        /// Copied from the unit in Init and used by FillInfo to ignore refreshes meant for other
        /// units.
        /// </summary>
        public int ID { get; set; }
        [SerializeField]
        private Image icon;
        [SerializeField]
        private UILocale currentText;

        [SerializeField]
        private string currentTokenWithUpgrade;
        [SerializeField]
        private string currentTokenWithoutUpgrade;

        [SerializeField]
        private ResourceDrawer currentDrawer;
        [SerializeField]
        private ResourceDrawer afterDrawer;

        private Unit unit; 

        /// <summary>
        /// Each call adds the tap handler again, so every Init needs a matching Deinit, or one tap
        /// runs OnButtonTap more than once.
        /// </summary>
        public void Init(Unit unit) {
            this.unit = unit;            
            gradeButton.OnGradeButtonClick += OnButtonTap;
            ID = unit.ID;
            FillInfo(ID);
        }

        public void Deinit() {
            gradeButton.OnGradeButtonClick -= OnButtonTap;
        }

        /// <summary>
        /// The price is looked up for resourceLevel + 1 before the level is checked. The upgrade
        /// goes ahead only when that level does not exceed the maximum grade and the price can be
        /// paid. In that case the last user action is recorded, the unit is upgraded and the panel
        /// is redrawn. Otherwise the mini bank opens with that price.
        /// </summary>
        private void OnButtonTap() {
            UseResource resource = unit.UnitParam.producedResource.GetByGradeLevel(unit.UnitData.resourceLevel + 1).gradePrice;

            if (unit.UnitData.resourceLevel + 1 <= unit.UnitParam.producedResource.GetMaxGrade() && GameController.ResourceController.CanUseResource(resource)) {
                GameController.PushManager.UpdateLastUserAction(Assets.Scripts.Game.PusnNotification.LastUserAction.UnitGrade);
                GameController.UnitController.UpgradeUnit(unit);
                FillInfo(ID);
            } else {
                GameController.utils.ShowMiniBank(resource, "UnitUpgrade");
            }
        }

        public void FillInfo(int id) {
            if (id != ID) {
                return;
            }

            gradeButton.FillButtonState<OneParamGrade>(unit.UnitParam.producedResource, unit.UnitData.resourceLevel);
            currentDrawer.Draw(unit.UnitParam.BaseProduceResource.type, unit.GradableData.producedResource.GetValue());
            currentTime.SetAliquotTimeParams (unit.GradableData.billingTime.GetValue());
            slotInfo.SetParams(unit.workplaceID);


            // At or above the maximum grade the next-level widgets are hidden and the no-upgrade
            // token is used. For example, level 3 with a maximum of 5 shows the next-level
            // production and time.
            if (unit.UnitData.resourceLevel >= unit.UnitParam.producedResource.GetMaxGrade()) {
                nextState.SetActive(false);
                nextStateDash.SetActive(false);
                currentText.SetNewToken(currentTokenWithoutUpgrade);
            } else {
                nextStateDash.SetActive(true);
                nextState.SetActive(true);
                currentText.SetNewToken(currentTokenWithUpgrade);
                afterDrawer.Draw(unit.UnitParam.BaseProduceResource.type, unit.GradableData.producedResource.GetValueByNextLevel());
                afterTime.SetAliquotTimeParams(unit.GradableData.billingTime.GetValueByNextLevel());
            }         

            Sprite sprite = GameController.IconsManager.GetIcon(unit.UnitParam.GetIconName());
            icon.sprite = sprite;
        }
    }
}
