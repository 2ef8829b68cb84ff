/*
 * A UI row for one grade requirement. It shows the affector's current value and the value needed
 * at the lock's level, plus either a complete mark or a priced upgrade button. Init stores the
 * affector and lock, takes the name and icon from the lock description config keyed by the
 * affector's runtime type, wires the button, then calls UpdateState. A click checks the price is
 * affordable, grades straight to the lock level, refreshes, and notifies the grade controller and
 * then gradeClickAction. Destroy unhooks the button and clears the affector, so later UpdateState
 * calls return at once.
 */
using System;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class GradeLocationItem : MonoBehaviour
    {
        #region Events

        public event Action gradeClickAction;

        #endregion

        #region Serialized fields

        [SerializeField]
        private UILocale nameLabel;
        [SerializeField]
        private UILocale currentValue;
        [SerializeField]
        private UILocale needValue;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private MoneyButton gradeButton;
        [SerializeField]
        private GameObject completeMark;

        #endregion

        #region Private fields

        private IGradeAffector affector;
        private OneGradeLock needLock;

        #endregion

        #region Public methods

        public void Init(IGradeAffector affector, OneGradeLock needLock)
        {
            this.affector = affector;
            this.needLock = needLock;

            LockDescItem desc;
            // The key is the affector's concrete runtime type. With no entry, the name and icon
            // keep whatever they showed before.
            if (GameController.ConfigManager.LockDescConfig.locksDescription.TryGetValue(affector.GetType(), out desc))
            {
                nameLabel.SetNewToken(desc.lockName);
                icon.sprite = GameController.IconsManager.GetIcon(desc.icon);
            }

            // Removing before adding keeps a single handler even when Init runs again on the same
            // row.
            gradeButton.OnClick -= OnGradeClick;
            gradeButton.OnClick += OnGradeClick;
            UpdateState();
        }

        public void UpdateState()
        {
            if (affector == null)
            {
                return;
            }

            currentValue.SetParams(affector.GetValueByLevel(affector.GetLevel()));

            bool isDone = IsDone();
            completeMark.SetActive(isDone);
            needValue.gameObject.SetActive(!isDone);

            // Only GradeParam affectors can be upgraded here, so the button appears only for them
            // and only while the requirement is unmet.
            GradeParam param = affector as GradeParam;
            gradeButton.gameObject.SetActive(!isDone && param != null);

            if (!isDone)
            {
                // Reached only when not done, which means needLock is non-null here.
                needValue.SetParams(affector.GetValueByLevel(needLock.level));
                if (param != null)
                {
                    gradeButton.FillButton(GetPrice(param));
                }
            }
        }

        public void Destroy()
        {
            gradeButton.OnClick -= OnGradeClick;
            gradeClickAction = null;
            affector = null;
        }

        #endregion

        #region Private methods

        private bool IsDone()
        {
            // A null lock counts as met. Otherwise the requirement is met once the current level
            // reaches the lock level; for example, level 3 against lock level 3 is done.
            return needLock == null || affector.GetLevel() >= needLock.level;
        }

        private UseResource GetPrice(GradeParam param)
        {
            // The resource type comes from the price of the very next level, while the count comes
            // from GetPrice at the lock level.
            return new UseResource
            {
                type = param.GetResourcePrice(param.GetLevel() + 1).type,
                count = param.GetPrice(needLock.level)
            };
        }

        private void OnGradeClick()
        {
            GradeParam param = affector as GradeParam;
            if (param == null || IsDone())
            {
                return;
            }

            UseResource price = GetPrice(param);
            // If the price can't be afforded, the mini bank opens with the needed price and
            // nothing else changes.
            if (!GameController.ResourceController.CanUseResource(price))
            {
                GameController.utils.ShowMiniBank(price, "GradeLocationItem");
                return;
            }

            // Grades directly to the lock level, possibly several levels at once, and refreshes
            // this row before the controller and listeners are told.
            param.GradeTolevel(needLock.level);
            UpdateState();
            GameController.GradeController.OnGradeComponentStateChanged();
            gradeClickAction.SafeInvoke();
        }

        #endregion
    }
}
