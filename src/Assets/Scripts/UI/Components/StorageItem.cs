/*
 * Draws one inventory resource as a scroll item and sells a single unit of it on request. Init
 * looks up the resource config by id and type, then fills the price, icon and info component.
 * SellButtonListener relies on that stored config. It credits the sell price, marks player data
 * changed, removes one unit from the inventory, raises the sale event and logs analytics. It then
 * hides the item and plays the sale sound.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class StorageItem : IScrollItem
    {
        [SerializeField]
        private ResourceDrawer priceLabel;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private HorizontalInfoComponent infoComponent;

        private OneCustomResourceConfig resourceData;

        public void Init(int itemId, CustomResourceType type, int index)
        {
            InitParentRect();
            resourceData = GameController.ConfigManager.InventoryConfig.GetResource(itemId, type);
            this.priceLabel.Draw(resourceData.SellPrice);
            var sprite = GameController.IconsManager.GetIcon(resourceData.GetIcon());
            icon.sprite = sprite;
            infoComponent.gameObject.SetActive(true);
            infoComponent.InitComponent(resourceData, index, this);
        }

        public void SellButtonListener()
        {
            GameController.ResourceController.AddResource(resourceData.SellPrice);
            GameController.UserData.playerData.Invalidate();
            GameController.Inventory.RemoveDetailFromInventory(resourceData.GetID(), resourceData.type, 1);
            GameController.Inventory.OnDetailSale.SafeInvoke(resourceData.type);
            GAHelper.Instance.DesignEvent("SellDetail_id", resourceData.GetID().ToString());
            // Only this row is hidden; the item stays inactive until something activates and
            // re-Inits it.
            gameObject.SetActive(false);
            SoundsController.instance.PlaySound(SoundEvent.sellDetail);
        }
    }
}
