/*
 * Shows one car tier as a selectable card in one of three states: coming soon when the tier
 * exceeds the configured maximum, active when it is within the player's unlocked tier grade, or
 * locked otherwise. Init stores the tier and slot, picks the state and fills the labels. Any
 * resource change re-runs Init with the stored values, so the card refreshes while it is shown.
 * OnClickItem reads the flags Init set and opens the car detail window for a craftable tier, or a
 * balloon hint otherwise.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class CarTierItem : MonoBehaviour
    {
        [SerializeField] private GameObject ActiveContainer;
        [SerializeField] private GameObject UnActiveContainer;

        [SerializeField] private UILocale lockTierLabel;
        [SerializeField] private UILocale CraftTimeLabel;
        [SerializeField] private GameObject NotAvialableContainer;
        [SerializeField] private GameObject CommingSoonContainer;
        [SerializeField] private UILocale CommingSoonLocale;
        [SerializeField] private UILocale  lockedLocale;

        [SerializeField] private GameObject timeContainer;

        [SerializeField] private string ToastGradeToken = "CarTierItem_ToastGradeToken";
        [SerializeField] List<GameObject> starsImages;
        
        [SerializeField]
        private RectTransform bubblePoint;

        /// <summary>
        /// Stored by Init so the resource callback and OnClickItem can reuse them.
        /// </summary>
        private int tierLevel;
        private bool isCraftAvailable;
        private bool gradeTier;

        /// <summary>
        /// False until the first Init, which keeps the resource callback from redrawing with an
        /// unset tier and slot.
        /// </summary>
        private bool isInited;
        private bool isStub;

        private int slotId;

        private CarCraftController craftController;

        private OneGrade grade;

        private void Awake()
        {
            craftController = GameController.CarCraftController;
         
            // Subscribed here and removed in OnDestroy, so a destroyed card is not redrawn through
            // the controller's event.
            GameController.ResourceController.OnResourceChanged += OnCoinsChangedCallback;
        }

        private void OnDestroy()
        {
            GameController.ResourceController.OnResourceChanged -= OnCoinsChangedCallback;
        }

        private void OnCoinsChangedCallback(Game.UserResources.TypeResources resource)
        {
            if (!isInited)
            {
                return;
            }

            Init(tierLevel, slotId);
        }

        public void Init(int tierLevel, int slotId)
        {
            this.slotId = slotId;
            this.tierLevel = tierLevel;
            isInited = true;
            // Both flags start false on every call and are set again below only if the tier
            // qualifies.
            isCraftAvailable = false;
            gradeTier = false;
            
            lockedLocale.SetParams(tierLevel);

            // Only the star at index tierLevel - 1 stays on, so tier 3 shows the third entry and a
            // tier outside the list shows none.
            for (int i = 0; i < starsImages.Count; i++)
            {
                starsImages[i].SetActive(i == tierLevel - 1);
            }

            // With maxTierCount 5, tier 6 takes this branch and the label receives 5. This branch
            // returns before the scale reset at the end.
            if (tierLevel > GameController.ConfigManager.GeneralSettings.maxTierCount)
            {
                CommingSoonContainer.SetActive(true);
                UnActiveContainer.SetActive(false);
                ActiveContainer.SetActive(false);
                
                CommingSoonLocale.SetParams(GameController.ConfigManager.GeneralSettings.maxTierCount);
                isStub = true;
                
                return;
            }
            CommingSoonContainer.SetActive(false);            
            
            if (tierLevel <= craftController.data.currentAvailableTierGrade)
            {
                UnActiveContainer.SetActive(false);
                ActiveContainer.SetActive(true);
                
                var carCraftParams = GameController.ConfigManager.CarCraftConfig.GetCarCraftParams(tierLevel);
                
                // A tier may be unlocked yet have no craft parameters; the card then stays active,
                // but a click falls through to the balloon branches.
                if (carCraftParams != null)
                {
                    isCraftAvailable = true;

                    var converter = new TimeConverter(GameController.CarCraftController.GetCarCraftTime(tierLevel));
                    CraftTimeLabel.SetParams(converter.GetHhMmSs());
                }
            }
            else
            {
                ActiveContainer.SetActive(false);
                UnActiveContainer.SetActive(true);

                NotAvialableContainer.SetActive(true);
                gradeTier = false;
            }

            transform.localScale = Vector3.one;
        }

        public void OnClickItem()
        {
            // Checked first, so craftability wins over the stub flag.
            if (isCraftAvailable)
            {
                GameAnalytics.GAHelper.Instance.DesignEvent("CarTierSelectionPopupClosed", "tier_" + tierLevel);
                
                WindowManager.WindowManager.Instance.Open(new OpenData(WindowId.DetailCarWindow, new CarTierData(slotId, tierLevel), true), false);
            }
            else if(isStub)
            {
                BalloonManager.Open(bubblePoint, "COMING_SOON", null, null, BallonDirection.Right);
            }
            else
            {
                BalloonManager.Open(bubblePoint, ToastGradeToken, null, null, BallonDirection.Right);
            }
        }
        
    }
}
