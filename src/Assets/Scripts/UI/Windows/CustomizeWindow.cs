/*
 * Drives the car customization screen. It opens and closes itself from camera view-path
 * transitions and remembers which path led here, either the shop or the crafting slot. From that
 * car it copies the applied elements into a working list and builds pooled item renderers for the
 * car's MeshTexture elements. Clicking an item may charge for it, selects it and swaps it in as
 * the car's single colour. Each change is then written back to inventory or craft data through
 * ApplyChanges.
 */
namespace Assets.Scripts.UI.Windows
{
    using Assets.Scripts.Engine.ListPool.Customization;
    using Assets.Scripts.Game.CameraController;
    using Assets.Scripts.Game.CarCustomization;
    using Assets.Scripts.Game.Configs.Craft;
    using Assets.Scripts.Game.Logic;
    using Assets.Scripts.Game.UserData;
    using Assets.Scripts.Game.UserData.Craft;
    using Assets.Scripts.GameAnalytics;
    using Assets.Scripts.UI.Components;
    using Assets.Scripts.UI.WindowManager;
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    /// <summary>
    /// CreateWindow must run before any click or reset handler, because those handlers rely on
    /// applyedElements, renderers and carConfig that it fills.
    /// </summary>
    public class CustomizeWindow : BaseWindow
    {
        [SerializeField] private Transform itemsContainer;
        [SerializeField] private GameObject itemPrefab;
        /// <summary>
        /// This button is moved into itemsContainer as its first child on every InitItems, so item
        /// renderers always follow it.
        /// </summary>
        [SerializeField] private GameObject resetButton;

        /// <summary>
        /// Records whether this window opened itself on a transition, so a later transition closes
        /// it only in that case.
        /// </summary>
        private bool isOpen;
        /// <summary>
        /// Holds the last transition target that was not the customize place. Shop1 makes the
        /// window read and write the inventory car, ToCrafting2 the current craft slot.
        /// </summary>
        private ViewPathType startViewPath;
        private GameObject carModel;
        /// <summary>
        /// After CreateWindow, at most one of car and craftCar is non-null. ClickDetailItem checks
        /// car first to pick which store owns purchases.
        /// </summary>
        private OneReadyCar car;
        private OneCarCraftData craftCar;
        private OneCar carConfig;
        /// <summary>
        /// Holds the working copy of the car's applied elements. Changes reach the stored car only
        /// when ApplyChanges pushes the whole list.
        /// </summary>
        private List<CanCustomizeElement> applyedElements;
        private List<CustomizationRenderer> renderers;
        private CustomizationRendererCreator poolCreator;
        private CustomizationRendererDestroyer poolDestroyer;
        private CustomizationRendererPool pool;

        /// <summary>
        /// The transition handlers are subscribed here, so they fire even while the window is
        /// closed.
        /// </summary>
        private void Awake()
        {
            GameController.ViewPathController.OnTransitionStart += this.OnTransitionStartCallback;
            GameController.ViewPathController.OnTransitionEnd += this.OnTransitionEndCallback;

            this.poolCreator = new CustomizationRendererCreator(this.itemPrefab);
            this.poolDestroyer = new CustomizationRendererDestroyer();
            this.pool = new CustomizationRendererPool(this.poolCreator, this.poolDestroyer, 16);
            this.pool.PreinitPool(10);
        }

        /// <summary>
        /// Arriving at the customize place opens the window. Finishing any other transition closes
        /// it, but only if this window opened it.
        /// </summary>
        private void OnTransitionEndCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.ToCustomizePlace)
            {
                var od = new OpenData(this.windowId, null);
                WindowManager.Instance.Open(od, false);

                this.isOpen = true;
            } else if (this.isOpen)
            {
                WindowManager.Instance.Close(this.windowId, false);
                this.isOpen = false;
            }
        }

        /// <summary>
        /// Starting a new move to the customize place closes a window that is still open, so the
        /// open at transition end starts again from CreateWindow. Every other target is saved as
        /// the source path.
        /// </summary>
        private void OnTransitionStartCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.ToCustomizePlace)
            {
                if (this.isOpen)
                {
                    WindowManager.Instance.Close(this.windowId, false);
                    this.isOpen = false;
                }
            }
            else
            {
                this.startViewPath = obj;
            }
        }

        /// <summary>
        /// Clears the previous car first. If startViewPath is neither Shop1 nor ToCrafting2,
        /// carConfig stays null and InitItems only logs an error.
        /// </summary>
        public override void CreateWindow()
        {
            this.car = null;
            this.craftCar = null;
            this.carConfig = null;

            this.applyedElements = new List<CanCustomizeElement>();

            if (this.startViewPath == ViewPathType.Shop1)
            {
                var carNum = GameController.ShopCarsController.selectedCarNum;

                this.car = GameController.Inventory.Data.GetCarByPlace(carNum);
                this.carConfig = this.car.data;
                // A null list is replaced with an empty one on the stored car itself, so later
                // reads of applyedElemets do not need a null check.
                if (this.car.applyedElemets == null)
                {
                    this.car.applyedElemets = new List<CanCustomizeElement>();
                }
                // Copies element by element, so edits to applyedElements do not touch the car's
                // own list until ApplyChanges.
                for (int i = 0; i < this.car.applyedElemets.Count; i++)
                {
                    this.applyedElements.Add(this.car.applyedElemets[i]);
                }
            } else if (this.startViewPath == ViewPathType.ToCrafting2)
            {
                // The craft slot is looked up by CurrentPlaceId, and the car config is then
                // resolved from that slot's carID.
                this.craftCar = GameController.UserData.carCraftData.craftData[GameController.CarCraftController.CurrentPlaceId];
                this.carConfig = GameController.ConfigManager.CarCraftConfig.GetCarByID(this.craftCar.carID);
                if (this.craftCar.applyedElemets == null)
                {
                    this.craftCar.applyedElemets = new List<CanCustomizeElement>();
                }
                for (int i = 0; i < this.craftCar.applyedElemets.Count; i++)
                {
                    this.applyedElements.Add(this.craftCar.applyedElemets[i]);
                }
            }

            GameController.CustomizationPlace.CreateCar(this.carConfig, this.applyedElements);

            this.InitItems();
        }

        /// <summary>
        /// Renderers from a previous CreateWindow are destroyed and returned to the pool before new
        /// ones are taken. The container position is reset to the origin.
        /// </summary>
        private void InitItems()
        {
            if (this.renderers != null && this.renderers.Count > 0)
            {
                for (var i = 0; i < this.renderers.Count; i++)
                {
                    this.renderers[i].Destroy();
                    this.pool.Release(this.renderers[i]);
                }
            }

            this.itemsContainer.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
            this.renderers = new List<CustomizationRenderer>();
            if (this.carConfig != null)
            {
                var items = new List<CustomizeElement>();
                if (this.carConfig.canCustomizeIds != null)
                {
                    for (var i = 0; i < this.carConfig.canCustomizeIds.Count; i++)
                    {
                        // Only MeshTexture entries become items. Entries of any other type in
                        // canCustomizeIds are ignored here.
                        if (carConfig.canCustomizeIds[i].type == CustomizeType.MeshTexture)
                        {
                            items.Add(GameController.ConfigManager.CustomizeCarConfig.GetElement(carConfig.canCustomizeIds[i].id, carConfig.canCustomizeIds[i].type));
                        }
                    }
                }

                this.resetButton.transform.SetParent(this.itemsContainer);
                this.resetButton.transform.SetSiblingIndex(0);

                for (var i = 0; i < items.Count; i++)
                {
                    // Skipping null config lookups before adding keeps renderers dense, so each
                    // renderer's index equals its position in the list.
                    if (items[i] == null)
                    {
                        continue;
                    }
                    var item = this.pool.GetObject();
                    item.transform.SetParent(this.itemsContainer);
                    // The reset button sits at sibling 0, so item k goes to sibling k+1. For
                    // example, the first item goes to 1 and the second to 2.
                    item.transform.SetSiblingIndex(this.renderers.Count + 1);
                    item.gameObject.SetActive(true);
                    // Passes renderers.Count before the Add, which is this item's index in
                    // renderers. ClickDetailItem uses that index to find the element.
                    item.Init(items[i], this.renderers.Count, applyedElements, this.ClickDetailItem);
                    this.renderers.Add(item);
                }
            }
            else
            {
                Debug.LogError("data from car not getting");
            }
        }

        /// <summary>
        /// A true useItem selects and applies the element. A false one deselects it and removes it
        /// if applied. isTrackEvent only controls the analytics event.
        /// </summary>
        private void ClickDetailItem(int index, bool useItem, bool isTrackEvent)
        {
            var element = this.renderers[index].Element;

            if (useItem)
            {
                // an element not yet bought for this car is paid for once (its resPrice), then kept in the car's purchasedElements
                var purchased = this.car != null ? this.car.purchasedElements : this.craftCar.purchasedElements;
                // A null resPrice makes the element free. A null purchased list counts as not
                // bought, so the price is charged.
                if (element.resPrice != null && (purchased == null || !purchased.Any(item => item.id == element.id && item.type == element.type)))
                {
                    // When the player cannot pay, only the mini bank opens. Nothing is charged,
                    // selected or applied.
                    if (!GameController.ResourceController.CanUseResource(element.resPrice))
                    {
                        GameController.utils.ShowMiniBank(element.resPrice, "Customize_" + element.id);
                        return;
                    }
                    GameController.ResourceController.UseResource(element.resPrice);
                    // Shop cars record a new id/type pair, while craft slots receive the config
                    // element itself.
                    if (this.car != null)
                        GameController.Inventory.Data.AddPurchasedElement(this.car.placeNum, new CanCustomizeElement() { id = element.id, type = element.type });
                    else
                        GameController.UserData.carCraftData.AddPurchasedElement(GameController.CarCraftController.CurrentPlaceId, element);
                }

               if (isTrackEvent)
               {
                    // Only MeshTexture selections send an analytics event.
                    switch (element.type)
                    {
                        case CustomizeType.MeshTexture:
                            GAHelper.Instance.DesignEvent("SelectColor_id", element.id.ToString());
                            break;
                    }
               }

                // Keeps a single selection: every renderer except the clicked one is deselected.
                for (int i = 0; i < this.renderers.Count; i++)
                {
                    this.renderers[i].IsSelect = i == index;
                }
                this.ApplyColorCustomization(element);
            }
            else
            {
                // The renderer is deselected even if the element was never applied. Storage is
                // updated only when a matching applied entry is found, and only the first match is
                // removed.
                this.renderers[index].IsSelect = false;
                for (int i = 0; i < this.applyedElements.Count; i++)
                {
                    if (this.applyedElements[i].type == element.type && this.applyedElements[i].id == element.id)
                    {
                        GameController.CustomizationPlace.ResetCustomizationElement(element, this.carConfig);
                        this.applyedElements.RemoveAt(i);
                        this.ApplyChanges();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Selecting an element that is already applied does nothing, so no sound plays and no save
        /// happens.
        /// </summary>
        private void ApplyColorCustomization(CustomizeElement element)
        {
            var isApplyed = this.applyedElements.FirstOrDefault(item => item.id == element.id && item.type == element.type) != null;

            if (isApplyed)
            {
                return;
            }

            var isColorAppled = false;
            var colorId = -1;
            // Keeps at most one MeshTexture applied. For example, with [MeshTexture 3] applied,
            // picking 5 resets 3 on the model, removes it, then adds 5, leaving [MeshTexture 5].
            for (int i = 0; i < this.applyedElements.Count; i++)
            {
                if (this.applyedElements[i].type == CustomizeType.MeshTexture)
                {
                    isColorAppled = true;
                    colorId = i;
                    break;
                }
            }

            if (isColorAppled)
            {
                GameController.CustomizationPlace.ResetCustomizationElement(GameController.ConfigManager.CustomizeCarConfig.GetElement(this.applyedElements[colorId].id, this.applyedElements[colorId].type), this.carConfig);
                this.applyedElements.RemoveAt(colorId);
            }

            // A new id/type pair is stored rather than the config element, matching how entries
            // are compared everywhere else.
            this.applyedElements.Add(new CanCustomizeElement() { id = element.id, type = element.type });
            GameController.CustomizationPlace.AddCustomizationElement(this.carConfig, element);

            this.ApplyChanges();
        }

        /// <summary>
        /// Redraws the salon car, raises OnEndCustomize, then returns the camera to its previous
        /// position. That transition's end handler then closes this window.
        /// </summary>
        public void CloseButtonListener()
        {
            GameController.ProxyController.RedrawSalonCar();
            GameController.CustomizationPlace.OnEndCustomize.SafeInvoke();
            GameController.instance.OpenPreviousPosition();
        }

        /// <summary>
        /// Resets each applied element on the model for the Shop1 and ToCrafting2 paths only. The
        /// list is still cleared and saved on any path.
        /// </summary>
        public void ResetButtonListener()
        {
            if (this.startViewPath == ViewPathType.Shop1)
            {
                for (int i = 0; i < this.applyedElements.Count; i++)
                {
                    // Elements missing from the config are skipped for the visual reset, but they
                    // are still dropped by the Clear below.
                    var element = GameController.ConfigManager.CustomizeCarConfig.GetElement(this.applyedElements[i].id, this.applyedElements[i].type);
                    if (element != null)
                    {
                        GameController.CustomizationPlace.ResetCustomizationElement(element, this.carConfig);
                    } else
                    {
                        Debug.LogErrorFormat("custom element id = {0}, type = {1} not fount in config", car.applyedElemets[i].id, car.applyedElemets[i].type);
                    }
                } 
            } else if (this.startViewPath == ViewPathType.ToCrafting2)
            {
                for (int i = 0; i < this.applyedElements.Count; i++)
                {
                    var element = GameController.ConfigManager.CustomizeCarConfig.GetElement(this.applyedElements[i].id, this.applyedElements[i].type);
                    if (element != null)
                    {
                        GameController.CustomizationPlace.ResetCustomizationElement(element, this.carConfig);
                    }
                }
            }

            // Sends one discard event per applied MeshTexture element. This runs before Clear,
            // while the list still holds them.
            for (int i = 0; i < this.applyedElements.Count; i++)
            {
                var elementId = this.applyedElements[i].id.ToString();
                switch (applyedElements[i].type)
                {
                    case CustomizeType.MeshTexture:
                        GAHelper.Instance.DesignEvent("DiscardColor_id", elementId);
                        break;
                }
            }

            this.applyedElements.Clear();

            for (int i = 0; i < this.renderers.Count; i++)
            {
                this.renderers[i].IsSelect = false;
            }
            this.ApplyChanges();
        }

        /// <summary>
        /// Plays the finish sound and saves the whole working list. It then reloads car or craftCar
        /// from storage, so the next purchase check reads current data.
        /// </summary>
        private void ApplyChanges()
        {
            SoundsController.instance.PlaySound(SoundEvent.finishCustomize);

            if (this.startViewPath == ViewPathType.Shop1)
            {
                var carNum = GameController.ShopCarsController.selectedCarNum;
                GameController.Inventory.Data.UpdateAplyedElements(carNum, this.applyedElements);
                this.car = GameController.Inventory.Data.GetCarByPlace(carNum);
            } else if (this.startViewPath == ViewPathType.ToCrafting2)
            {
                var carId = GameController.CarCraftController.CurrentPlaceId;
                GameController.UserData.carCraftData.UpdateAplyedElements(carId, this.applyedElements);
                this.craftCar = GameController.UserData.carCraftData.craftData[GameController.CarCraftController.CurrentPlaceId];
            }
        }

        /// <summary>
        /// Tears down the customization place and returns every renderer to the pool. Clearing the
        /// list stops InitItems from releasing them a second time.
        /// </summary>
        public override void Destroy()
        {
            GameController.CustomizationPlace.Destroy();
            if (this.renderers != null && this.renderers.Count > 0)
            {
                for (var i = 0; i < this.renderers.Count; i++)
                {
                    this.renderers[i].Destroy();
                    this.pool.Release(this.renderers[i]);
                }
                this.renderers.Clear();
            }
        }

        public override void BackButtonProcesseor()
        {
            // With no applied elements there is nothing to confirm, so the window closes at once.
            if (this.applyedElements.Count == 0)
            {
                this.CloseButtonListener();
                return;
            }

            var boxData = new MessageBoxWindowData()
            {
                headerKey = "MessageBox_Headre_ConfirmCustomizeDiscard",
                bodyKey = "BODY_CUSTOMIZE_WINDOW_BACK",

                needOKButton = true,
                textOK = "BUTTON_OK_DETAIL_WINDOW_BACK",

                textCancel = "BUTTON_NO_DETAIL_WINDOW_BACK",
                OnCloseClick = OnCloseClick,
                needCancleButton = true,

                OnOKClick = OnOkClick,
            };

            WindowManager.Open(WindowId.MessageBox, boxData);
        }

        /// <summary>
        /// Set by the OK callback and read by OnCloseClick, so the close callback can tell an OK
        /// from a cancel or close.
        /// </summary>
        private bool isOkClick = false;

        private void OnOkClick()
        {
            this.isOkClick = true;
        }

        /// <summary>
        /// If OnOkClick ran before, this call only clears the flag and the window stays open.
        /// Otherwise it leaves customization through CloseButtonListener.
        /// </summary>
        private void OnCloseClick()
        {
            if (isOkClick)
            {
                isOkClick = false; 
                return;
            }
            CloseButtonListener();
        }
    }

    /// <summary>
    /// Puts UniqueTexture before MeshTexture. It returns -1 only for UniqueTexture against
    /// MeshTexture, 0 only for two UniqueTexture, and 1 for every other pair, including two
    /// MeshTexture elements.
    /// </summary>
    class RendererComparer : Comparer<CustomizeElement>
    {
        public override int Compare(CustomizeElement x, CustomizeElement y)
        {
            if (x.type == CustomizeType.UniqueTexture &&
                y.type == CustomizeType.UniqueTexture)
            {
                return 0;
            }
            if (x.type == CustomizeType.UniqueTexture &&
                y.type == CustomizeType.MeshTexture)
            {
                return -1;
            }
            return 1;
        }
    }
}
