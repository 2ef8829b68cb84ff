/*
 * Shows a small purchase window for one resource, taken from the window's MiniBankData. On each
 * open it reloads the bank collection, logs the open with the data's place, and then fills plates.
 * Money requests fill IAP plates. Other resources fill soft plates, and energy gets its own
 * layout: a video plate plus one pack priced by the energy count. While the window is active,
 * energy changes recompute that count from the requested amount and rebuild the plates. The
 * handler is attached in Awake and detached in OnDestroy.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.IAP;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.Bank;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    public class MiniBank : Assets.Scripts.UI.WindowManager.BaseWindow
    {
        [SerializeField] private List<MiniBankPlate> bankPlates;
        [SerializeField] private List<GearsMiniPlate> gearsPlaces;
        [SerializeField] private GameObject moneyContainer;
        [SerializeField] private GameObject otherContainer;
        [SerializeField] private GameObject _closeButton;
        [SerializeField] private CloseEnergyBank _closeEnergyButton;
        
        /// <summary>
        /// Reloaded on every open. Plates look up icons, IDs and discounts in it by index, so those
        /// lists must line up position for position.
        /// </summary>
        private BankCollection bankCollection;
        
        private MiniBankData _data;
        private UseResource energyResource;

        private void Awake() 
        {
            GameController.ResourceController.OnResourceChanged += OnResourceChanged;
        }

        public override void CreateWindow()
        {
            UpdateBankCollection();
            // The data's resource decides which layout is used. Its place is passed to analytics
            // and to every plate.
            _data = pg as MiniBankData;
            // Cleared so that FillOtherPlaces builds a fresh energy copy from this opening's data
            // and not from a previous one.
            energyResource = null;

            GAHelper.Instance.DesignEvent(new[] { "MiniBankOpen",  _data.place});
            FillPlates();
        }

        private void UpdateBankCollection()
        {
            // The collections are updated first so that GetBankIAPs returns the refreshed
            // collection.
            GameController.BankController.UpdateBankCollections();
            bankCollection = GameController.BankController.GetBankIAPs();
        }

        private void FillPlates()
        {
            // Only the money branch sets the close buttons here. For other resources,
            // FillOtherPlaces sets them depending on whether the resource is energy.
            if (_data.resource.type == TypeResources.Money)
            {
                moneyContainer.SetActive(true);
                otherContainer.SetActive(false);
                _closeButton.SetActive(true);
                _closeEnergyButton.gameObject.SetActive(false);
                FillMoneyPlaces();
            }
            else
            {
                moneyContainer.SetActive(false);
                otherContainer.SetActive(true);
                FillOtherPlaces();
            }
        }

        
        private void FillOtherPlaces()
        {
            var iaps = GameController.BankController.GetSoftMiniIaps(_data.resource);
            var count = 0;

            if (_data.resource.type == TypeResources.Energy)
            {
                // Created once per opening. Later refills from OnResourceChanged only overwrite
                // its count, so they keep this instance.
                if (energyResource == null)
                    energyResource = new UseResource(_data.resource);
                _closeButton.SetActive(false);
                _closeEnergyButton.gameObject.SetActive(true);
                // Slot 0 is always the video plate and uses the icon at index 0.
                gearsPlaces[0].Init(new SoftPlateData()
                {
                    icon = GameController.ConfigManager.IAPConfig.GetIcon(energyResource.type, 0).minbankIcon,
                    videoPlate = true
                });
                // The position of the first soft IAP in the resource's pack list selects both its
                // icon and its ID.
                var index = bankCollection.resourcePacks[energyResource.type].IndexOf(iaps[0]);
                gearsPlaces[1].Init(new SoftPlateData()
                {
                    isEnergy = true,
                    icon = GameController.ConfigManager.IAPConfig.GetIcon(energyResource.type, index).minbankIcon,
                    id = bankCollection.resourcePacks[energyResource.type][index],
                    energyPrice = GameController.ConfigManager.ResourceConfig.GetPriceEnergy(energyResource.count),
                    energyCount = energyResource.count,
                    placeEntity = _data.place
                });
                _closeEnergyButton.InitButton(energyResource.count);
            }
            else
            {
                _closeButton.SetActive(true);
                _closeEnergyButton.gameObject.SetActive(false);
                // Each IAP fills the next plate slot in order, so the number of plates used equals
                // the number of IAPs.
                for (var i = 0; i < iaps.Count; i++) 
                {
                    var index = bankCollection.resourcePacks[_data.resource.type].IndexOf(iaps[i]);
                    gearsPlaces[count++].Init(new SoftPlateData()
                    {
                        icon = GameController.ConfigManager.IAPConfig.GetIcon(_data.resource.type, index).minbankIcon,
                        discount = bankCollection.resourceDiscounts[_data.resource.type][index],
                        id = bankCollection.resourcePacks[_data.resource.type][index],
                        ClickAction = OnCompletePayment,
                        placeEntity = _data.place
                    });
                }
            }
        }

        private void OnResourceChanged(TypeResources typeResources)
        {
            // Acts only while the window is active and both the changed resource and the window's
            // resource are energy.
            if (gameObject.activeSelf && typeResources == TypeResources.Energy && _data.resource.type == TypeResources.Energy)
            {
                // Requested amount minus the energy now held. For example, 30 requested with 12
                // held gives 18, and the plates are then refilled and repriced for 18.
                var diff = _data.resource.count - GameController.ResourceController.GetResource(TypeResources.Energy);
                energyResource.count = diff;
                FillPlates();
            }
        }
        
        private void FillMoneyPlaces()
        {
            // The money IAPs offered are picked from the requested money count.
            var iaps = GameController.BankController.GetMiniIapsForMoney(_data.resource.count);
            var count = 0;
            for (int i = 0; i < iaps.Count; i++) 
            {
                var index = bankCollection.iaps.IndexOf(iaps[i]);
                // A discount of -1 marks an icon bonus. Any other value is shown as a value bonus
                // and flagged gold. For example, discounts[index] = 5 gives BonusType.Value with
                // isGold true.
                var bonus = bankCollection.discounts[index] == -1 ? BonusType.Icon : BonusType.Value;
                bankPlates[count++].Init(new IapPlateData()
                {
                    bonusType = bonus,
                    isGold = bonus == BonusType.Value,
                    icon = GameController.ConfigManager.IAPConfig.GetIcon(TypeResources.Money, index).minbankIcon,
                    id = bankCollection.iaps[index], 
                    discount = bankCollection.discounts[index],
                    placeEntity = _data.place, 
                    CompletePayment = OnCompletePayment
                });
            }
        }
        
        /// <summary>
        /// Used by money plates on payment and by non-energy soft plates on click. Either way the
        /// window closes.
        /// </summary>
        private void OnCompletePayment()
        {
            Close();
        }

        private void OnDestroy()
        {
            // Detaches the resource handler that Awake attached.
            GameController.ResourceController.OnResourceChanged -= OnResourceChanged;
        }
    }
}
