/*
 * Shows one inventory upgrade row, capacity or tier depending on gradeType, reading the current
 * value, the next-level value and the button state from the global Inventory's grade params. The
 * row fills itself in Awake, on every resource change and on UpdateData. A grade click upgrades
 * the inventory, sends an analytics event with the new level, records the user action and refills
 * the row.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Controlls;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.PusnNotification;
using Assets.Scripts.Game.Replacers;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Logic
{
    public class OneInventoryGrade : MonoBehaviour
    {
        [SerializeField] private UILocale currentValue;

        [SerializeField] private UILocale nextValue;

        [SerializeField] private GameObject arrow;

        [SerializeField] private InventoryGrades gradeType;

        [SerializeField] private GradeOtherReplacer gradeComponent;
        void Awake()
        {
            GameController.ResourceController.OnResourceChanged += OnCoinsChangedCallback;
            gradeComponent.Component.OnGradeButtonClick += OnGradeUpClick;
            
            // Fills as soon as it is created, so the Inventory and its config must already exist
            // when this object wakes.
            FillData();
        }

        private void OnDestroy()
        {
            GameController.ResourceController.OnResourceChanged -= OnCoinsChangedCallback;
            gradeComponent.Component.OnGradeButtonClick -= OnGradeUpClick;
        }

        private void OnCoinsChangedCallback(TypeResources resource)
        {
            // Refreshes on any resource type, whether or not the object is active.
            FillData();
        }

        public void UpdateData()
        {
            FillData();
        }

        public void FillData()
        {
            if (gradeType == InventoryGrades.capacity)
            {
                currentValue.SetParams(GameController.Inventory.Size.GetValue());
                // At or above max level the next value and the arrow are hidden. The else branch
                // only sets the text and never reactivates them.
                if (GameController.Inventory.Size.GetLevel() >= GameController.Inventory.Size.GetMaxLevel())
                {
                    nextValue.gameObject.SetActive(false);
                    arrow.SetActive(false);
                }
                else
                {
                    nextValue.SetParams(GameController.Inventory.Size.GetValueByNextLevel());
                }

                gradeComponent.FillButtonState<OneParamGrade>(GameController.Inventory.Config.sizeGrades, GameController.Inventory.Data.sizeGradeLevel);
            }

            if (gradeType == InventoryGrades.tier)
            {
                currentValue.SetParams(GameController.Inventory.Tier.GetValue());
                if (GameController.Inventory.Tier.GetLevel() >= GameController.Inventory.Tier.GetMaxLevel())
                {
                    nextValue.gameObject.SetActive(false);
                    arrow.SetActive(false);
                }
                else
                {
                    nextValue.SetParams(GameController.Inventory.Tier.GetValueByNextLevel());
                }

                // The tier button uses the tearGrades table and the saved tearGradeLevel.
                gradeComponent.FillButtonState<OneParamGrade>(GameController.Inventory.Config.tearGrades, GameController.Inventory.Data.tearGradeLevel);

                // Here the tier level, not its value, is compared with maxTierCount. The
                // coming-soon state is applied after FillButtonState, so it overrides the normal
                // button state.
                if (GameController.Inventory.Tier.GetLevel() > GameController.ConfigManager.GeneralSettings.maxTierCount)
                {
                    gradeComponent.Component.SetComingSoonState(GameController.ConfigManager.GeneralSettings.maxTierCount);
                }
            }
        }

        public void OnGradeUpClick()
        {
            if (gradeType == InventoryGrades.capacity)
            {
                GameController.Inventory.GradeSizeInventory(false);
                // The level is read after the upgrade call, so the event reports whatever level
                // the inventory has once the upgrade has run.
                GAHelper.Instance.DesignEvent("StorageCapacity_id", GameController.Inventory.Size.GetLevel().ToString());
            }

            if (gradeType == InventoryGrades.tier)
            {
                GameController.Inventory.GradeTearInventory(false);
                GAHelper.Instance.DesignEvent("StorageClass_id", GameController.Inventory.Tier.GetLevel().ToString());
            }

            // The action is recorded and the row refilled on every click, whatever the gradeType.
            GameController.PushManager.UpdateLastUserAction(LastUserAction.InventoryParamGrade);
            FillData();
        }
    }

}
