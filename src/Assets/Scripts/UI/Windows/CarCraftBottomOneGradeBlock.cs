/*
 * Shows and upgrades one crafting parameter row, with the serialized gradeType choosing capacity
 * (place count), craft time or available tier. FillData writes the current value, the next-level
 * value when another level exists, and the upgrade button state taken from the grade settings and
 * the user's current grade index. It runs again on any resource change while the block is active,
 * and after each upgrade click. OnGradeUpClick upgrades through the controller, logs analytics
 * with the resulting level, raises the place-upgrade event and records the last user action.
 */
namespace Assets.Scripts.UI.Windows
{
    using Assets.Scripts.Game.Configs;
    using Assets.Scripts.Game.Locale;
    using Assets.Scripts.Game.Logic;
    using Assets.Scripts.Game.PusnNotification;
    using Assets.Scripts.Game.Replacers;
    using Assets.Scripts.Game.UserResources;
    using Assets.Scripts.GameAnalytics;
    using UnityEngine;

    internal class CarCraftBottomOneGradeBlock : MonoBehaviour
    {
        [SerializeField]
        private UILocale currentValue;
        [SerializeField]
        private UILocale nextValue;
        [SerializeField]
        private GameObject dividerImage;
        [SerializeField]
        private CarCraftBottomOneGradeType gradeType;
        [SerializeField]
        private GradeOtherReplacer gradeComponent;

        private Game.Logic.CarCraftController carCraftController;

        private void Awake()
        {
            GameController.ResourceController.OnResourceChanged += OnCoinsChangedCallback;
            carCraftController = GameController.CarCraftController;
            gradeComponent.Component.OnGradeButtonClick += OnGradeUpClick;
        }


        private void OnDestroy()
        {
            GameController.ResourceController.OnResourceChanged -= OnCoinsChangedCallback;
            gradeComponent.Component.OnGradeButtonClick -= OnGradeUpClick;
        }

        /// <summary>
        /// The resource type is not checked, so any resource change refreshes the row; inactive
        /// blocks skip the refresh.
        /// </summary>
        private void OnCoinsChangedCallback(TypeResources resource)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            FillData();
        }

        public void FillData()
        {


            // The three checks are separate ifs, and since gradeType holds a single value, only
            // one branch runs.
            if (gradeType == CarCraftBottomOneGradeType.capacity)
            {
                currentValue.SetParams(carCraftController.GetPlacesCount());

                // At the last level, the next value and divider are hidden and only the current
                // value remains.
                if (carCraftController.Size.IsCanGradeFromLevel())
                {
                    nextValue.gameObject.SetActive(true);
                    dividerImage.gameObject.SetActive(true);
                    nextValue.SetParams(carCraftController.Size.GetValueByNextLevel());
                }

                else
                {
                    nextValue.gameObject.SetActive(false);
                    dividerImage.gameObject.SetActive(false);
                }

                // Capacity and tier use OneParamGrade, while time uses OneParamGradeFloat,
                // matching the float getters used for time.
                gradeComponent.FillButtonState<OneParamGrade>(GameController.CarCraftController.settings.countGrades, GameController.CarCraftController.data.currentCountGrade);

            }

            if (gradeType == CarCraftBottomOneGradeType.time)
            {
                currentValue.SetParams(carCraftController.CraftTime.GetValueFloat());

                if (carCraftController.CraftTime.IsCanGradeFromLevel())
                {
                    nextValue.gameObject.SetActive(true);
                    dividerImage.gameObject.SetActive(true);
                    nextValue.SetParams(carCraftController.CraftTime.GetValueByNextLevelFloat());
                }

                else
                {
                    nextValue.gameObject.SetActive(false);
                    dividerImage.gameObject.SetActive(false);
                }

                gradeComponent.FillButtonState<OneParamGradeFloat>(GameController.CarCraftController.settings.timeGrades, GameController.CarCraftController.data.currentTimeGrade);

            }

            if (gradeType == CarCraftBottomOneGradeType.tier)
            {
                currentValue.SetParams(GameController.CarCraftController.GetAvailableTier());

                if (carCraftController.AvailableTiers.IsCanGradeFromLevel())
                {
                    nextValue.gameObject.SetActive(true);
                    dividerImage.gameObject.SetActive(true);
                    nextValue.SetParams(carCraftController.AvailableTiers.GetValueByNextLevel());
                }
                else
                {
                    nextValue.gameObject.SetActive(false);
                    dividerImage.gameObject.SetActive(false);
                }

                gradeComponent.FillButtonState<OneParamGrade>(GameController.CarCraftController.settings.availableTiersGrades, GameController.CarCraftController.data.currentAvailableTierGrade);

                // When the available tier exceeds maxTierCount from general settings, the button
                // set just above is overridden with the coming-soon state.
                if (GameController.CarCraftController.GetAvailableTier() > GameController.ConfigManager.GeneralSettings.maxTierCount)
                {
                    gradeComponent.Component.SetComingSoonState(GameController.ConfigManager.GeneralSettings.maxTierCount);
                }
            }
        }

        /// <summary>
        /// The level is read after the upgrade call, so analytics records the level reached by this
        /// click.
        /// </summary>
        public void OnGradeUpClick()
        {
            if (gradeType == CarCraftBottomOneGradeType.capacity)
            {
                GameController.CarCraftController.GradeCount(false);
                GAHelper.Instance.DesignEvent(new[] { "CarCraftCapacityUpgrade_id", "CarCraftWindow", GameController.CarCraftController.Size.GetLevel().ToString() });
            }

            if (gradeType == CarCraftBottomOneGradeType.time)
            {
                GameController.CarCraftController.GradeTimes(false);
                GAHelper.Instance.DesignEvent(new[] { "CarCraftTimeUpgrade_id", "CarCraftWindow", GameController.CarCraftController.CraftTime.GetLevel().ToString() });
            }

            if (gradeType == CarCraftBottomOneGradeType.tier)
            {
                GameController.CarCraftController.GradeAvailableTier(false);
                GAHelper.Instance.DesignEvent(new[] { "CarCraftClassUpgrade_id", "CarCraftWindow", GameController.CarCraftController.AvailableTiers.GetLevel().ToString() });
            }

            // Other listeners are notified first, and FillData comes last so the row shows the
            // upgraded values.
            Extensions.SafeInvoke(GameController.CarCraftController.OnCarCraftPlaceUpgrade);
            GameController.PushManager.UpdateLastUserAction(LastUserAction.CarCraftParamGrade);
            FillData();
        }
    }
}
