/*
 * Shows the car craft places as a pooled list of CarCraftProgress items and keeps the list
 * scrolled to its bottom. The list is rebuilt from the controller's places: each occupied place
 * gets its own item, only the first empty place gets one, and an extra full-capacity item is added
 * when no place is free. OnEnable builds the list one item per frame through a coroutine. InitList
 * rebuilds it at once, is handed to every item as its callback and also runs on size upgrades.
 * Update pins the content to the bottom when its height changes, unless the places are full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Engine.ListPool.CarCraftWindowPull;
using static Assets.Scripts.Game.Logic.GameController;
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    public class CarCraftWindow : BaseWindow
    {
        [SerializeField] private GameObject ItemPrefab;
        [SerializeField] private Transform itemContainer;
        [SerializeField] private RectTransform ViewPort;
        [SerializeField] private CarCraftGradeContainer gradeContainer;
        [SerializeField] private WindowTitle title;
        
        private CarCraftPoolCreator poolCreator;
        private CarCraftPoolDestroyer poolDestroyer;
        private CarCraftListPool pool;
        /// <summary>
        /// Items currently taken from the pool; every rebuild releases them all back before taking
        /// new ones.
        /// </summary>
        private List<CarCraftProgress> elemetsList;
        
        /// <summary>
        /// Viewport height, read once in Awake and used by ScrollList to find the bottom offset.
        /// </summary>
        private float viewPortHeight;
        /// <summary>
        /// Content height at the last scroll or rebuild; Update compares it with the live height to
        /// notice the layout growing.
        /// </summary>
        private float contentHeight;
        private RectTransform contentRect;
        /// <summary>
        /// Set when a rebuild finishes and cleared by CreateWindow; Update only scrolls while it is
        /// true.
        /// </summary>
        private bool isContainerInit;
        /// <summary>
        /// True while no free place remains; the list then is not pinned to the bottom by Update or
        /// CreateWindow.
        /// </summary>
        private bool isPlaceIsFull;
        private int craftSize;

        private void Awake()
        {
            // Subscribed here and removed in OnDestroy, so size upgrades reach the window even
            // while it is hidden.
            CarCraftController.OnGradeSize += GradeSizeListener;
            poolCreator = new CarCraftPoolCreator(ItemPrefab);
            poolDestroyer = new CarCraftPoolDestroyer();
            craftSize = CarCraftController.Size.GetValue();
            // The pool is sized to the controller's current craft size; GradeSizeListener later
            // updates MaxInstances when the size grade changes.
            pool = new CarCraftListPool(poolCreator, poolDestroyer, craftSize);
            pool.PreinitPool(craftSize);
            // Read only once, so a later viewport resize does not change the scroll offset.
            viewPortHeight = ViewPort.rect.height;
            
            contentRect = itemContainer.GetComponent<RectTransform>();
        }

        private void OnDestroy()
        {
            CarCraftController.OnGradeSize -= GradeSizeListener;
        }

        public override void Open()
        {
            base.Open();
            CarCraftController.OnOpenCarCraftWindow.SafeInvoke();
        }

        private void GradeSizeListener()
        {
            craftSize = CarCraftController.Size.GetValue();
            pool.MaxInstances = craftSize;
            // Rebuilds only while the window is shown; a hidden window gets its rebuild from
            // OnEnable when it is next shown.
            if (isActiveAndEnabled)
            {
                InitList();
            }
        }

        public override void CreateWindow()
        {
            // Clearing the flag stops Update from scrolling until the next rebuild completes; the
            // list is still scrolled once here unless all places are full.
            isContainerInit = false;
            if (!isPlaceIsFull)
            {
                ScrollList();
            }
        }

        private void OnEnable()
        {
            UpdateTitle();
            StartCoroutine(InitListAsync());
        }

        private void UpdateTitle()
        {
            int currentSpace = CarCraftController.GetFreePlacesCount();
            int size = CarCraftController.GetPlacesCount();

            // Occupied places are total minus free: 5 places with 2 free shows 3 of 5.
            title.SetMidParams(size - currentSpace, size);
            title.SetBottomParams(size - currentSpace);
        }

        private void Update()
        {
            // Any difference between the stored and live content height triggers a scroll, and
            // ScrollList stores the new height, so each layout change scrolls once.
            float w = Math.Abs(contentHeight - itemContainer.GetComponent<RectTransform>().rect.height);
            if (w > 0 && isContainerInit && !isPlaceIsFull)
            {
                ScrollList();
            }
        }

        private void ScrollList()
        {
            contentHeight = contentRect.rect.height;
            // Offset is content height minus viewport height, clamped at zero: 900 content in a
            // 600 viewport gives 300, which shows the bottom; 400 content gives 0.
            float scrollAt = (contentRect.rect.height - viewPortHeight) > 0
                ? contentRect.rect.height - viewPortHeight
                : 0;

            contentRect.anchoredPosition = new Vector2(0, scrollAt);
        }


        /// <summary>
        /// Same build as InitList, but yields one frame after each item and resets each item's
        /// scale; the title is refreshed by OnEnable before this starts instead.
        /// </summary>
        private IEnumerator InitListAsync()
        {
            if (elemetsList != null)
            {
                for (int i = 0; i < elemetsList.Count; i++)
                {
                    pool.Release(elemetsList[i]);
                }
                elemetsList.Clear();
            }

            int placesCount = CarCraftController.GetPlacesCount();

            int freePlaces = CarCraftController.GetFreePlacesCount();
            elemetsList = new List<CarCraftProgress>(placesCount);
            
            // Counts items made for empty places; it stops at 1, so later empty places get no item
            // and one entry stands for all of them.
            int freeSlots = 0;
            CarCraftProgress lastItem = null;
            isPlaceIsFull = false;

            for (int i = 0; i < placesCount; i++)
            {
                OneCarCraftData process = CarCraftController.GetCraftCar(i);
                CarCraftProgress item;
                
                // A missing record or a carID of -1 marks an empty place.
                if (process == null || process.carID == -1)
                {
                    if (freeSlots == 0)
                    {
                        item = pool.GetObject();
                        item.transform.SetParent(itemContainer);
                        item.transform.localScale = Vector3.one;
                        lastItem = item;
                        item.gameObject.SetActive(true);
                        item.Init(i, InitList, false);
                        elemetsList.Add(item);
                        freeSlots++;
                        yield return new WaitForEndOfFrame();
                    }
                }
                else if (process.carID != -1)
                {
                    item = pool.GetObject();
                    item.transform.SetParent(itemContainer);
                    item.transform.localScale = Vector3.one;
                    // Occupied items are placed by their place index; the empty-place item is
                    // moved to the end afterwards.
                    item.transform.SetSiblingIndex(i);
                    item.gameObject.SetActive(true);
                    item.Init(i, InitList, false);
                    elemetsList.Add(item);
                    yield return new WaitForEndOfFrame();
                }
            }

            // With no free place, an extra item is initialised with index placesCount + 1 and the
            // full flag true; it becomes the last item and scrolling stays off.
            if (freePlaces <= 0)
            {
                isPlaceIsFull = true;
                CarCraftProgress item = pool.GetObject();
                item.transform.SetParent(itemContainer);
                item.transform.localScale = Vector3.one;
                lastItem = item;
                item.gameObject.SetActive(true);
                item.Init(placesCount + 1, InitList, true);
                elemetsList.Add(item);
                yield return new WaitForEndOfFrame();
            }

            // lastItem is the empty-place item or, when places are full, the full item; moving it
            // last keeps it below the occupied places.
            if (lastItem != null)
            {
                lastItem.transform.SetAsLastSibling();
            }

            // Storing the height before enabling Update avoids a scroll for the layout the build
            // just produced.
            contentHeight = contentRect.rect.height;
            isContainerInit = true;
        }
        
        /// <summary>
        /// Synchronous rebuild that runs all steps in one frame; because each item receives this
        /// method in Init, an item can ask for the whole list to be rebuilt. It ends by refreshing
        /// the title.
        /// </summary>
        private void InitList()
        {
            if (elemetsList != null)
            {
                for (int i = 0; i < elemetsList.Count; i++)
                {
                    pool.Release(elemetsList[i]);
                }

                elemetsList.Clear();
            }

            int placesCount = CarCraftController.GetPlacesCount();

            int freePlaces = CarCraftController.GetFreePlacesCount();
            elemetsList = new List<CarCraftProgress>(placesCount);
            int freeSlots = 0;
            CarCraftProgress lastItem = null;
            isPlaceIsFull = false;

            for (int i = 0; i < placesCount; i++)
            {
                OneCarCraftData process = CarCraftController.GetCraftCar(i);
                CarCraftProgress item;
                if (process == null || process.carID == -1)
                {
                    if (freeSlots == 0)
                    {
                        item = pool.GetObject();
                        item.transform.SetParent(itemContainer);
                        lastItem = item;
                        item.gameObject.SetActive(true);
                        item.Init(i, InitList, false);
                        elemetsList.Add(item);
                        freeSlots++;
                    }
                }
                else if (process.carID != -1)
                {
                    item = pool.GetObject();
                    item.transform.SetParent(itemContainer);
                    item.transform.SetSiblingIndex(i);
                    item.gameObject.SetActive(true);
                    item.Init(i, InitList, false);
                    elemetsList.Add(item);
                }
            }

            if (freePlaces <= 0)
            {
                isPlaceIsFull = true;
                CarCraftProgress item = pool.GetObject();
                item.transform.SetParent(itemContainer);
                lastItem = item;
                item.gameObject.SetActive(true);
                item.Init(placesCount + 1, InitList, true);
                elemetsList.Add(item);
            }

            if (lastItem != null)
            {
                lastItem.transform.SetAsLastSibling();
            }

            UpdateTitle();
            contentHeight = contentRect.rect.height;
            isContainerInit = true;
        }

        /// <summary>
        /// Returns every listed item to the pool and empties the list.
        /// </summary>
        public override void Destroy()
        {
            for (int i = 0; i < elemetsList.Count; i++)
            {
                pool.Release(elemetsList[i]);
            }

            elemetsList.Clear();
        }

        public void ClickCraftButton()
        {
            // GetFirstFreeSlot gives -1 when no place is free; otherwise the tier window opens for
            // that slot id.
            int id = CarCraftController.GetFirstFreeSlot();
            if (id != -1)
            {
                WindowManager.WindowManager.Open(WindowId.CarCraftTierWIndow, new CarTierData(id));
            }
            else
            {
                instance.ShowNotification("NOTIFICATION_CARCRAFT_NOFREE", null);
            }
        }

        public void CloseButtonListener()
        {
            // Both close paths log the same analytics event, labelled with the control that closed
            // the popup.
            GAHelper.Instance.DesignEvent("CarSlotSelectionPopupClosed", "ClosePopupButton");
            Close();
        }

        public override void BackButtonProcesseor()
        {
            GAHelper.Instance.DesignEvent("CarSlotSelectionPopupClosed", "BackButton");
            Close();
        }
    }
}
