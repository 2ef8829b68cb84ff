/*
 * Drives one upgrade row of a craft place panel, and the serialized gradeType decides whether the
 * row shows size, tier or speed. Init stores the CraftPlaceModel and fills in the current value,
 * the next-level value and the grade button state. Resource changes refill the row, but only while
 * it is active. A grade click upgrades that parameter on the model, sends an analytics event with
 * the new level, refills the row, and then notifies the craft place controller and the push
 * manager.
 */
using System;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.PusnNotification;
using Assets.Scripts.Game.Replacers;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class OneCraftPlaceGrade : MonoBehaviour
    {
        /// <summary>
        /// Shows the current value; afterValue shows the value at the next level.
        /// </summary>
        [SerializeField] private UILocale beforValue;

        [SerializeField] private UILocale afterValue;

        [SerializeField] private CraftPlaceGradeType gradeType;

        [SerializeField] private GradeOtherReplacer gradeComponent;

        [SerializeField] private GameObject arrow;

        /// <summary>
        /// Raised only by size upgrades, with the row's grade type.
        /// </summary>
        public event Action<CraftPlaceGradeType> GradePlace;

        /// <summary>
        /// Set by Init, which must run before FillData or a click, since both read it directly.
        /// </summary>
        private CraftPlaceModel currentModel;

        private void Awake()
        {
            // Subscriptions are made in Awake and undone in OnDestroy, so they last as long as the
            // object does, not only while it is enabled.
            GameController.ResourceController.OnResourceChanged += OnCoinsChangedCallback;
            gradeComponent.Component.OnGradeButtonClick += OnGradeUpClick;
        }

        private void OnDestroy()
        {
            GameController.ResourceController.OnResourceChanged -= OnCoinsChangedCallback;
            gradeComponent.Component.OnGradeButtonClick -= OnGradeUpClick;
        }

        private void OnCoinsChangedCallback(TypeResources resource)
        {
            // Inactive rows skip the refresh and catch up on the next Init or click.
            if (!isActiveAndEnabled) { return; }

            FillData();
        }

        public void Init(CraftPlaceModel model)
        {
            currentModel = model;

            FillData();
        }

        private void FillData()
        {
            if (gradeType == CraftPlaceGradeType.size)
            {
                // The next-level value is written even when it is about to be hidden below.
                beforValue.SetParams(currentModel.GradableSize.GetValue());
                afterValue.SetParams(currentModel.GradableSize.GetValueByNextLevel());
                // At max level, for example with max 5 and sizeGradeLevel 5, the next value and
                // the arrow are hidden. Below max both are shown again, because the same row is
                // refilled after each upgrade.
                if (currentModel.GradableSize.GetMaxLevel() <= currentModel.Data.sizeGradeLevel)
                {
                    afterValue.gameObject.SetActive(false);
                    arrow.SetActive(false);
                }
                else
                {
                    afterValue.gameObject.SetActive(true);
                    arrow.SetActive(true);
                }

                // The button state comes from the size grade table and the level the model has
                // saved.
                gradeComponent.FillButtonState<OneParamGrade>(currentModel.Config.sizeGrades, currentModel.Data.sizeGradeLevel);
            }

            if (gradeType == CraftPlaceGradeType.tier)
            {
                beforValue.SetParams(currentModel.GradableTier.GetValue());
                afterValue.SetParams(currentModel.GradableTier.GetValueByNextLevel());
                if (currentModel.GradableTier.GetMaxLevel() <= currentModel.Data.tierGradeLevel)
                {
                    afterValue.gameObject.SetActive(false);
                    arrow.SetActive(false);
                }
                else
                {
                    afterValue.gameObject.SetActive(true);
                    arrow.SetActive(true);
                }

                gradeComponent.FillButtonState<OneParamGrade>(currentModel.Config.tierGrades, currentModel.Data.tierGradeLevel);

                // Runs after FillButtonState so that the coming-soon state overrides the normal
                // button state whenever the tier value exceeds the global maxTierCount.
                if (currentModel.GradableTier.GetValue() > GameController.ConfigManager.GeneralSettings.maxTierCount)
                {
                    gradeComponent.Component.SetComingSoonState(GameController.ConfigManager.GeneralSettings.maxTierCount);
                }
            }

            if (gradeType == CraftPlaceGradeType.speed)
            {
                // Speed values are shown as text with a "-%" prefix rather than as a bare number.
                beforValue.SetParams("-%" + currentModel.GradeTime.GetValue());
                afterValue.SetParams("-%" + currentModel.GradeTime.GetValueByNextLevel());
                if (currentModel.GradeTime.GetMaxLevel() <= currentModel.Data.timeGradeLevel)
                {
                    afterValue.gameObject.SetActive(false);
                    arrow.SetActive(false);
                }
                else
                {
                    afterValue.gameObject.SetActive(true);
                    arrow.SetActive(true);
                }

                gradeComponent.FillButtonState<OneParamGrade>(currentModel.Config.timeGrades, currentModel.Data.timeGradeLevel);
            }

        }

        public void OnGradeUpClick()
        {
            if (gradeType == CraftPlaceGradeType.size)
            {
                currentModel.SizeUpgrade(false);
                GradePlace.SafeInvoke(gradeType);

                // Types other than Body, Chassis and Engine send no analytics event.
                switch (currentModel.Type)
                {
                    case CustomResourceType.Body:
                        // The level is read after the upgrade call, so the event reports whatever
                        // level the model holds once the upgrade has run.
                        GAHelper.Instance.DesignEvent("GradeBodyCapacity_id", currentModel.GradableSize.GetLevel().ToString());
                        break;
                    case CustomResourceType.Chassis:
                        GAHelper.Instance.DesignEvent("GradeShassisCapacity_id", currentModel.GradableSize.GetLevel().ToString());
                        break;
                    case CustomResourceType.Engine:
                        GAHelper.Instance.DesignEvent("GradeEngineCapacity_id", currentModel.GradableSize.GetLevel().ToString());
                        break;
                }
            }

            if (gradeType == CraftPlaceGradeType.tier)
            {
                // Unlike the size branch, tier and speed upgrades do not raise GradePlace.
                currentModel.TearUpgrade(false);
                switch (currentModel.Type)
                {
                    case CustomResourceType.Body:
                        GAHelper.Instance.DesignEvent("GradeBodyClass_id", currentModel.GradableTier.GetLevel().ToString());
                        break;
                    case CustomResourceType.Chassis:
                        GAHelper.Instance.DesignEvent("GradeShassisClass_id", currentModel.GradableTier.GetLevel().ToString());
                        break;
                    case CustomResourceType.Engine:
                        GAHelper.Instance.DesignEvent("GradeEngineClass_id", currentModel.GradableTier.GetLevel().ToString());
                        break;
                }
            }

            if (gradeType == CraftPlaceGradeType.speed)
            {
                currentModel.TimeUpgrade(false);
                switch (currentModel.Type)
                {
                    case CustomResourceType.Body:
                        GAHelper.Instance.DesignEvent("GradeBodyTime_id", currentModel.GradeTime.GetLevel().ToString());
                        break;
                    case CustomResourceType.Chassis:
                        GAHelper.Instance.DesignEvent("GradeShassisTime_id", currentModel.GradeTime.GetLevel().ToString());
                        break;
                    case CustomResourceType.Engine:
                        GAHelper.Instance.DesignEvent("GradeEngineTime_id", currentModel.GradeTime.GetLevel().ToString());
                        break;
                }
            }


            // Refilled after the upgrade so the labels, arrow and button match the model's new
            // state.
            FillData();

            // Both notifications fire on every click, whatever the gradeType.
            GameController.CraftPlaceController.OnGradeCraftPlace.SafeInvoke();

            GameController.PushManager.UpdateLastUserAction(LastUserAction.DetailCraftParamGrade);

        }
    }
}
