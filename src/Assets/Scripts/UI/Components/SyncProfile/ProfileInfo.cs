/*
 * Fills a profile summary card from a given UserDataContainer rather than the live player data, so
 * a local or cloud profile can be shown. Init stores the container and profile type, then fills
 * the button label, level, money, details, credits and car count. The card has no selection logic
 * of its own. SelectButtonClick just raises OnSelect, and the listener decides what choosing this
 * profile means.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components.SyncProfile
{
    public class ProfileInfo: MonoBehaviour
    {
        [SerializeField]
        private UILocale _level;
        [SerializeField]
        private UILocale _openCars;
        [SerializeField]
        private UILocale buttonLabel;
        [SerializeField]
        private string LocalTextButton;
        [SerializeField]
        private string CloudTextButton;
        [SerializeField]
        private Image[] levelImages;
        [SerializeField]
        private ResourceDrawer creditsDrawer;
        [SerializeField]
        private ResourceDrawer detailsDrawer;
        [SerializeField]
        private ResourceDrawer moneyDrawer;

        public event Action OnSelect;

        private ProfileType _type;
        private UserDataContainer _dataContainer;

        public void Init(UserDataContainer dataContainer, ProfileType type)
        {
            _type = type;
            _dataContainer = dataContainer;
            FillButton();
            FillLevel();
            FillMoney();
            FillDetails();
            FillCredits();
            CountCars();
        }

        /// <summary>
        /// The label is optional; without one, the type only affects nothing else on the card.
        /// </summary>
        void FillButton()
        {
            if (buttonLabel == null)
            {
                return;
            }
            
            // Uses the locale token set in the inspector for the card's profile type.
            buttonLabel.SetNewToken(_type == ProfileType.Local ? LocalTextButton : CloudTextButton);
        }

        /// <summary>
        /// gradeLevel is one-based. For level 3, only levelImages[2] is shown. A level of 0, or one
        /// above the image count, hides every image while the text still shows the number.
        /// </summary>
        void FillLevel()
        {
            _level.SetParams(_dataContainer.locationData.gradeLevel);
            for (int i = 0; i < levelImages.Length; i++)
            {
                levelImages[i].gameObject.SetActive(i == _dataContainer.locationData.gradeLevel - 1);
            }
        }

        void FillMoney()
        {
            moneyDrawer.Draw(TypeResources.Money, _dataContainer.playerData.GetResource(TypeResources.Money));
        }

        void FillDetails()
        {
            detailsDrawer.Draw(TypeResources.Details, _dataContainer.playerData.GetResource(TypeResources.Details));
        }

        void FillCredits()
        {
            creditsDrawer.Draw(TypeResources.Credits, _dataContainer.playerData.GetResource(TypeResources.Credits));
        }

        /// <summary>
        /// Gives the label two parameters: the cars opened in this profile and the total car count
        /// from the craft config.
        /// </summary>
        void CountCars()
        {
            _openCars.SetParams(_dataContainer.collections.OpenCarCount(), 
                GameController.ConfigManager.CarCraftConfig.GetCountCars());
        }

        public void SelectButtonClick()
        {
            OnSelect.SafeInvoke();
        }

    }
}
