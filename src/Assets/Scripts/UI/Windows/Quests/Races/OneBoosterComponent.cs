/*
 * Shows one booster as a selectable card with its name, icon and either the owned count or the
 * price. Init resets the card to its unselected look and then chooses among owned, affordable and
 * unaffordable presentations; an unaffordable booster is greyed out with both toggle buttons
 * hidden. The two button handlers swap which toggle is visible and report the boost type to the
 * callback supplied by Init.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using static Assets.Scripts.Game.Logic.GameController;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows.Quests.Races
{
    internal class OneBoosterComponent : MonoBehaviour
    {
        [SerializeField]
        private GameObject unselectButton;
        [SerializeField]
        private GameObject selectButton;
        [SerializeField]
        private GameObject buttonNoMoney;

        [SerializeField]
        private UILocale header;
        [SerializeField]
        private List<BaseResourceDrawer> moneyCount;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private GrayscaleImage imageEffect;
        [SerializeField]
        private UILocale boostCount;

        [SerializeField] 
        private string freeBoostToken;

        private OneBoostConfig boost;
        private Action<bool, BoostType> onClickCallback;

        public void Init(OneBoostConfig boost, Action<bool, BoostType> onClickCallback)
        {
            unselectButton.SetActive(true);
            selectButton.SetActive(false);

            header.SetNewToken(boost.headerKey);
            foreach (BaseResourceDrawer brd in moneyCount)
            {
                // Owned boosters skip price drawing; their count is shown further down instead.
                if (UserData.inventoryData.IsHaveBoost(boost.type))
                {
                    continue;
                }

                brd.Draw(boost.price);
            }
            icon.sprite = IconsManager.GetIcon(boost.iconName);

            this.boost = boost;
            this.onClickCallback = onClickCallback;

            if (UserData.inventoryData.IsHaveBoost(boost.type))
            {
                boostCount.gameObject.SetActive(true);
                
                int boostCountValue = UserData.inventoryData.GetBoostCount(boost.type);
                boostCount.SetParams(boostCountValue);
                
                buttonNoMoney.SetActive(false);
                imageEffect.ActivateColor();
            }
            else
            {
                boostCount.gameObject.SetActive(false);
                
                // A booster that is not owned but affordable keeps the normal coloured card with
                // its toggle available.
                if (ResourceController.CanUseResource(boost.price))
                {
                    buttonNoMoney.SetActive(false);
                    imageEffect.ActivateColor();
                }
                else
                {
                    buttonNoMoney.SetActive(true);
                    imageEffect.ActivateGrayscale();

                    // Hiding both toggles leaves no way to select a booster the player cannot pay
                    // for.
                    unselectButton.SetActive(false);
                    selectButton.SetActive(false);
                }
            }
        }

        public void OnSelectButtonPressed()
        {
            unselectButton.SetActive(true);
            selectButton.SetActive(false);

            // The callback is optional; without one a press only toggles the buttons.
            if (onClickCallback != null)
            {
                onClickCallback(true, boost.type);
            }
        }

        /// <summary>
        /// Pressing unselect shows the select button and reports false, which
        /// BoostSelectionStepRaceContainer treats as adding the boost; OnSelectButtonPressed
        /// reverses both and reports true.
        /// </summary>
        public void OnUnselectButtonPressed()
        {
            unselectButton.SetActive(false);
            selectButton.SetActive(true);

            if (onClickCallback != null)
            {
                onClickCallback(false, boost.type);
            }
        }
    }
}
