/*
 * Chooses which single promo panel the bank shows and hides the rest. After the UI scene loads, it
 * subscribes to every panel's end event and to the offer and drop-sale events. Each of these
 * routes into CheckRotation, OfferStart or StartDropSale, and each of those calls SwithcOffAll
 * before enabling one panel. CheckRotation always shows the configured zero offer while it is
 * active; otherwise it draws among the available block types by configured weight.
 * currentPanelType records the last panel shown and is read by OnCloseWindow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Bank;
using Assets.Scripts.IAP;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.UI.Components.Bank
{
    public class BankRotationController : MonoBehaviour
    {
        /// <summary>
        /// GetPanel returns the first panel whose type matches, so a later panel with a duplicate
        /// type is never shown.
        /// </summary>
        [SerializeField] List<BasePromoBankPanel> panels;
        /// <summary>
        /// Assigned only in AfterUILoad; CheckRotation and the DropPrice availability check read
        /// it, so both depend on that having run.
        /// </summary>
        DropCollectionData dropData;
        [SerializeField] GameObject greenNotification;
        [SerializeField] GameObject redNotification;
        [SerializeField] GameObject videoNotification;

        BankPromoBlockType currentPanelType;
        /// <summary>
        /// While true, CheckRotation returns at once, so panel end events and offer purchases leave
        /// the current view untouched.
        /// </summary>
        public bool IsFuelBankOpen { get; set; }
        private bool isVideoShown;

        void Awake()
        {
            isVideoShown = false;
            GameController.instance.OnUISceneLoadedEvent += AfterUILoad;
        }

        void AfterUILoad()
        {
            for (int i = 0; i < panels.Count; i++)
            {
                // When any panel finishes its action, a new panel is drawn for the slot.
                panels[i].OnEndAction += CheckRotation;
            }

            GameController.OfferController.OnStartOffer += OfferStart;
            GameController.OfferController.OnOfferBuy += OfferBuy;
            GameController.BankController.ActionController.OnStartDropAction += StartDropSale;
            dropData = GameController.UserData.purchaseData.dropData;
        }

        /// <summary>
        /// Shows the offer panel on its own, passing the offer and its end time; the third Init
        /// argument is always false from this controller.
        /// </summary>
        void OfferStart(OfferConfig offer, int endTime)
        {
            SwithcOffAll();
            currentPanelType = BankPromoBlockType.Offer;
            BasePromoBankPanel panel = GetPanel(BankPromoBlockType.Offer);
            panel.gameObject.SetActive(true);
            ((OfferPanel) panel).Init(offer, endTime, false);
        }

        void OfferBuy(int id)
        {
            // The purchased id is ignored; a purchase simply reruns the rotation.
            CheckRotation();
        }


        /// <summary>
        /// Ends the offer through the controller when the offer panel was the last one shown and
        /// reports its offer inactive; for any other currentPanelType the loop matches nothing.
        /// </summary>
        public void OnCloseWindow()
        {
            for (int i = 0; i < panels.Count; i++)
            {
                if (panels[i].type == currentPanelType && currentPanelType == BankPromoBlockType.Offer)
                {
                    OfferPanel panel = (OfferPanel) panels[i];
                    if (!panel.isOfferActive)
                    {
                        GameController.OfferController.EndOfferByTime();
                    }
                }
            }
        }

        public void CheckRotation()
        {
            if (IsFuelBankOpen)
                return;
            SwithcOffAll();
            // The zero offer bypasses weighting: whenever it is the active offer, it is shown.
            if (IsPromoAvailable(BankPromoBlockType.Offer) && GameController.OfferController.CurrentOffer.Id == GameController.ConfigManager.IAPConfig.IdOfZeroOffer)
            {
                OfferStart(GameController.OfferController.CurrentOffer, GameController.OfferController.EndTime);
            }
            else
            {
                // Only types that pass IsPromoAvailable enter the draw; InfoPanel is always
                // available.
                List<PromoBlockWeigth> list =
                    GameController.ConfigManager.IAPConfig.promoBlocksWeigths.Where(
                        (block) => { return IsPromoAvailable(block.type); }).ToList();

                BankPromoBlockType selected = SelectByWeight(list);
                switch (selected)
                {
                    case BankPromoBlockType.DropPrice:
                        // A drawn drop sale reuses the duration and end time saved in the purchase
                        // data.
                        StartDropSale(dropData.dropDuration, dropData.endActionTime);
                        break;
                    case BankPromoBlockType.Offer:
                        OfferStart(GameController.OfferController.CurrentOffer, GameController.OfferController.EndTime);
                        break;
                    case BankPromoBlockType.Video:
                        ShowVideoPanel();
                        break;
                    case BankPromoBlockType.InfoPanel:
                        ShowInfoPanel();
                        break;
                    default:
                        Debug.LogError("Unknown type of BankPromoBlock");
                        break;
                }
            }
        }

        void ShowInfoPanel()
        {
            GetPanel(BankPromoBlockType.InfoPanel).gameObject.SetActive(true);
        }

        /// <summary>
        /// Linear search by type; logs an error and returns null when no panel matches.
        /// </summary>
        BasePromoBankPanel GetPanel(BankPromoBlockType type)
        {
            for (int i = 0; i < panels.Count; i++)
            {
                if (panels[i].type == type)
                    return panels[i];
            }
            Debug.LogError("No promo bank panel with type " + type);
            return null;
        }

        bool IsPromoAvailable(BankPromoBlockType type)
        {
            switch (type)
            {
                case BankPromoBlockType.DropPrice:
                    // A drop sale counts only while a bank action is active and the last recorded
                    // action was a price drop.
                    return GameController.BankController.ActionController.IsActiveAction() && dropData.lastAction == ActionType.DropPrices;
                case BankPromoBlockType.Offer:
                    return GameController.OfferController.OfferIsActive;
                case BankPromoBlockType.Video:
                    return GameController.VideoController.CanUseFromPool();
                case BankPromoBlockType.InfoPanel:
                    return true;
                default:
                    Debug.LogError("Unknown type of BankPromoBlock");
                    return false;
            }
        }

        /// <summary>
        /// Draws select uniformly in [0, totalWeight) and returns the first entry whose running
        /// total exceeds it. Example: weights 2, 3, 5 give a total of 10; select 4 fails at 2 &gt;
        /// 4, then passes at 2 + 3 = 5 &gt; 4, so the second type wins. Zero-weight entries are
        /// skipped. If every weight is zero, Random.Range(0, 0) yields 0, nothing passes, and the
        /// first entry is returned. An empty list reaches list[0] and throws.
        /// </summary>
        BankPromoBlockType SelectByWeight(List<PromoBlockWeigth> list)
        {
            int totalWeight = 0;
            for (int i = 0; i < list.Count; i++)
            {
                totalWeight += list[i].weight;
            }
            int select = Random.Range(0, totalWeight);
            int previousWeight = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].weight + previousWeight > select)
                {
                    return list[i].type;
                }
                previousWeight += list[i].weight;
            }
            return list[0].type;
        }

        void StartDropSale(int duration, int endTime)
        {
            // A drop-sale event never replaces an active zero offer; the call is ignored while
            // that offer runs.
            if (IsPromoAvailable(BankPromoBlockType.Offer) && GameController.OfferController.CurrentOffer.Id == GameController.ConfigManager.IAPConfig.IdOfZeroOffer) 
            {
                return;
            }
            SwithcOffAll();
            currentPanelType = BankPromoBlockType.DropPrice;
            BasePromoBankPanel panel = GetPanel(BankPromoBlockType.DropPrice);
            panel.gameObject.SetActive(true);
            ((DropSaleOffer) panel).Init(duration, endTime);
        }

        /// <summary>
        /// Hides all three notification objects and every panel in the list, including the fuel
        /// video panel.
        /// </summary>
        void SwithcOffAll()
        {
            videoNotification.SetActive(false);
            greenNotification.SetActive(false);
            redNotification.SetActive(false);
            for (int i = 0; i < panels.Count; i++)
            {
                panels[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Does not hide other panels itself; it relies on CheckRotation having called SwithcOffAll
        /// first.
        /// </summary>
        void ShowVideoPanel()
        {
            currentPanelType = BankPromoBlockType.Video;
            BasePromoBankPanel panel = GetPanel(BankPromoBlockType.Video);
            panel.gameObject.SetActive(true);
            ((VideoPanel) panel).Init();
        }

        /// <summary>
        /// Shows the fuel video panel outside the weighted rotation; IsPromoAvailable returns false
        /// for FuelVideo, so CheckRotation never draws it.
        /// </summary>
        public void ShowEnergyVideoPanel()
        {
            SwithcOffAll();
            currentPanelType = BankPromoBlockType.FuelVideo;
            BasePromoBankPanel panel = GetPanel(BankPromoBlockType.FuelVideo);
            panel.gameObject.SetActive(true);
            ((EnergyVideoPanel)panel).Init();
        }

        /// <summary>
        /// Removes the controller handlers that AfterUILoad added.
        /// </summary>
        void OnDestroy()
        {
            GameController.OfferController.OnStartOffer -= OfferStart;
            GameController.OfferController.OnOfferBuy -= OfferBuy;
            GameController.BankController.ActionController.OnStartDropAction -= StartDropSale;
        }
    }
}
