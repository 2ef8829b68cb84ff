/*
 * Window that lists every configured decor item as a button labeled with its name and a state
 * mark. A click on a placed decor removes it. An item not yet bought is paid for in Money when
 * affordable, otherwise the mini bank opens and nothing else happens; an owned or just-paid item
 * is then placed. Buttons are rebuilt on every CreateWindow and destroyed in Destroy.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    public class DecorStoreWindow : BaseWindow
    {
        #region Serialized fields

        [SerializeField]
        private Transform itemsContainer;
        [SerializeField]
        private Button itemPrefab;

        #endregion

        #region Private fields

        private readonly List<Button> items = new List<Button>();

        #endregion

        #region Window

        private void Awake()
        {
            windowId = WindowId.DecorStore;
        }

        public override void CreateWindow()
        {
            base.CreateWindow();
            // Clears the old buttons first so repeated CreateWindow calls don't duplicate the
            // list.
            ClearItems();

            List<OneDecoreSetting> decorItems = GameController.ConfigManager.DecorSettings.decorItems;
            for (int i = 0; i < decorItems.Count; i++)
            {
                // Copied to a local so each click lambda keeps its own item's id.
                int id = decorItems[i].Id;
                Button item = Instantiate(itemPrefab.gameObject, itemsContainer).GetComponent<Button>();
                item.gameObject.SetActive(true);
                item.onClick.AddListener(() => OnItemClick(id));

                // Searches inactive children too. A button without a UILocale gets no text.
                UILocale label = item.GetComponentInChildren<UILocale>(true);
                if (label != null)
                {
                    label.SetNewToken(decorItems[i].name);
                    // The parameter is "-" when the item is placed, "+" when it is owned, and the
                    // price otherwise.
                    label.SetParams(GetState(decorItems[i]));
                }
                items.Add(item);
            }
        }

        public override void Destroy()
        {
            ClearItems();
        }

        public override void BackButtonProcesseor()
        {
            Close();
        }

        #endregion

        #region Private methods

        private void OnItemClick(int id)
        {
            DecorController controller = GameController.DecorController;

            // Clicking a placed item removes it, whether or not it was bought.
            if (controller.IsDecorPlacedOnScene(id))
            {
                controller.DestroyDecorOnPlace(id);
                return;
            }

            if (!controller.IsDecorPurchased(id))
            {
                // The id was taken from this same config list when the buttons were built.
                OneDecoreSetting setting = GameController.ConfigManager.DecorSettings.decorItems.Find(d => d.Id == id);
                UseResource price = new UseResource { type = TypeResources.Money, count = setting.price };
                if (!GameController.ResourceController.CanUseResource(price))
                {
                    GameController.utils.ShowMiniBank(price, "DecorStore");
                    return;
                }
                // Money is spent only after the check passes. An item already owned is placed at
                // no cost.
                GameController.ResourceController.UseResource(price);
            }

            controller.PutDecorOnPlace(id);
        }

        private string GetState(OneDecoreSetting setting)
        {
            DecorController controller = GameController.DecorController;
            if (controller.IsDecorPlacedOnScene(setting.Id))
            {
                return "-";
            }
            return controller.IsDecorPurchased(setting.Id) ? "+" : setting.price.ToString();
        }

        /// <summary>
        /// Null checks skip buttons that are already destroyed. The list is emptied either way.
        /// </summary>
        private void ClearItems()
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null)
                {
                    Destroy(items[i].gameObject);
                }
            }
            items.Clear();
        }

        #endregion
    }
}
