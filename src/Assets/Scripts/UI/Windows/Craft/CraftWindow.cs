/*
 * Drives the craft window that lists the user's running crafts for one place type: chassis, body
 * or engine. Progress rows come from a pool that is sized to the largest of the three places. Rows
 * are built one per frame in OnEnable and in a single pass on a toggle or grade change, then
 * sorted, and are followed by either a craft button or a "no empty slot" placeholder, depending on
 * how many slots are left. Toggles pick the place type and send switch-tab analytics. The grade
 * list is subscribed once, and its events rebuild the rows. isSaveState and isNoFreePlaces let
 * CreateWindow keep the current type, or skip setup entirely, when the window is reopened after a
 * child window.
 */
using Assets.Scripts.Engine.ListPool.DetailCraftWindowPull;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    public class CraftWindow : BaseWindow
    {
        private WindowData.CraftWindowData craftData;

        [SerializeField] private GameObject shassisHeader;
        [SerializeField] private GameObject bodyHeader;
        [SerializeField] private GameObject engineHeader;
        [SerializeField] private GameObject ProgressItemPrefab;
        [SerializeField] private Transform ProgressContainer;
        [SerializeField] private RectTransform ViewPort;

        /// <summary>
        /// Filled from the user's craft data for currentPlace.Type; it is re-read on every rebuild
        /// and in every slot check, so it always reflects the latest processes.
        /// </summary>
        List<ProcessItem> craftList;
        [SerializeField] private Toggle engineToggle;
        [SerializeField] private Toggle bodyTogle;
        [SerializeField] private Toggle chassissToggle;

        [SerializeField] private GameObject craftButtonPrefab;
        [SerializeField] private GameObject noEmptySlotButtonPrefab;
        /// <summary>
        /// Both button objects are created lazily from ObjectPool and then reused by toggling
        /// active; the rebuild paths destroy them and null the references so they are recreated
        /// after the progress rows.
        /// </summary>
        GameObject craftButtonObject;
        GameObject noEmptySlotButton;
        [SerializeField] private UILocale emptySlotCountHeader;
        [SerializeField] private List<OneCraftPlaceGrade> gradeList;
        CustomResourceType type;

        CraftPlaceModel currentPlace;

        /// <summary>
        /// Ensures OnGradePlace is added to each grade item once and removed once; it is set in
        /// InitGradeContainer and cleared in Destroy.
        /// </summary>
        bool isInitEvents;
        /// <summary>
        /// Set before leaving for a child window or on skip, so the next CreateWindow keeps the
        /// current type instead of re-reading the window data; CloseWindow and ResetState clear it.
        /// </summary>
        bool isSaveState;

        UILocale emptySlotCount;

        /// <summary>
        /// False until the first toggle handler runs after CreateWindow, so the programmatic toggle
        /// set there produces no switch-tab analytics.
        /// </summary>
        bool isFirstToggle = false;

        DetailCraftCreator poolCreator;
        DetailCraftDestroyer poolDestroyer;
        DetailCraftPool pool;

        List<TierProgress> elementsList;

        /// <summary>
        /// Content height recorded at the last build or scroll; Update compares it with the live
        /// height to detect layout growth.
        /// </summary>
        float contentHeight;
        float viewPortHeight;
        RectTransform contentRect;

        /// <summary>
        /// Set by a progress row through NoFreePlacesAction; while set, the next CreateWindow
        /// returns early and clears it, and Destroy keeps the rows alive.
        /// </summary>
        private bool isNoFreePlaces = false;
        private bool isInitContainer;
        private bool isPlaceIsFull;

        void Awake()
        {
            // The pool capacity is the largest place size, so any tab's processes fit without
            // growing it. The pool is preinitialised with that many items.
            poolCreator = new DetailCraftCreator(ProgressItemPrefab);
            poolDestroyer = new DetailCraftDestroyer();
            pool = new DetailCraftPool(poolCreator, poolDestroyer, GetMaSize());
            pool.PreinitPool(GetMaSize());
            // The viewport height is sampled once here; later ScrollList calls reuse it.
            viewPortHeight = ViewPort.rect.height;
            contentRect = ProgressContainer.GetComponent<RectTransform>();
        }

        int GetMaSize()
        {
            int ch = GameController.CraftPlaceController.GetPlace(CustomResourceType.Chassis).GetSize();
            int b = GameController.CraftPlaceController.GetPlace(CustomResourceType.Body).GetSize();
            int e = GameController.CraftPlaceController.GetPlace(CustomResourceType.Engine).GetSize();

            return Mathf.Max(ch, b, e);
        }

        public override void CreateWindow()
        {
            isInitContainer = false;
            base.CreateWindow();

            // Returns straight after base setup, leaving the rows, toggles and buttons as they
            // were.
            if (isNoFreePlaces == true)
            {
                isNoFreePlaces = false;
                return;
            }

            if (!isSaveState)
            {
                craftData = pg as WindowData.CraftWindowData;
                type = craftData.TypeWindow;
            }
            isFirstToggle = false;
            // Setting a toggle may trigger the OnChange*Toggle handlers, which rebuild the window
            // for the chosen type.
            CheckToggle(type);
            isNoFreePlaces = false;
            CheckCurrentSlotState();
            // A full place scrolls to the top; otherwise it scrolls to the bottom so the craft
            // button is visible.
            ScrollList(isPlaceIsFull);
        }

        public void CloseWindow()
        {
            isSaveState = false;
            Close();
        }

        /// <summary>
        /// Clears all three toggles before turning on one, so exactly one is on for the three
        /// listed types, and none for any other value.
        /// </summary>
        void CheckToggle(CustomResourceType type)
        {
            this.type = type;
            engineToggle.isOn = false;
            bodyTogle.isOn = false;
            chassissToggle.isOn = false;
            switch (type)
            {
                case CustomResourceType.Body:
                    bodyTogle.isOn = true;
                    break;
                case CustomResourceType.Chassis:
                    chassissToggle.isOn = true;
                    break;
                case CustomResourceType.Engine:
                    engineToggle.isOn = true;
                    break;
            }
        }

        /// <summary>
        /// Synchronous rebuild used after a toggle or grade change: it removes the buttons, returns
        /// the old rows to the pool, builds one row per process, sorts them, then re-adds the
        /// buttons after the rows.
        /// </summary>
        void InitProgressContainer()
        {
            if (craftButtonObject != null)
                Destroy(craftButtonObject);

            if (noEmptySlotButton != null)
                Destroy(noEmptySlotButton);

            craftButtonObject = null;
            noEmptySlotButton = null;

            craftList = GameController.UserData.craftData.GetProcessWithType(currentPlace.Type);

            if (elementsList != null)
            {
                for (int i = 0; i < elementsList.Count; i++)
                {
                    // Rows must go back to the pool before elementsList is replaced, or they would
                    // be lost outside it.
                    pool.Release(elementsList[i]);
                }
            }

            elementsList = new List<TierProgress>(craftList.Count);

            for (int i = 0; i < craftList.Count; i++)
            {
                TierProgress item = pool.GetObject();
                item.gameObject.SetActive(true);
                item.transform.SetParent(ProgressContainer);
                item.Init(craftList[i], GetCompleteItem, OpenSelectTierWindow, PressSkip, i, NoFreePlacesAction);
                elementsList.Add(item);
            }

            SortChilds();

            contentHeight = ProgressContainer.GetComponent<RectTransform>().rect.height;
            CheckCurrentSlotState();
            isInitContainer = true;

        }

        /// <summary>
        /// Runs each time the object is activated; it reads the place for the current type and
        /// starts the frame-by-frame rebuild.
        /// </summary>
        private void OnEnable()
        {
            isInitContainer = false;
            currentPlace = GameController.CraftPlaceController.GetPlace(type);
            InitGradeContainer();
            StartCoroutine(InitProgressAsync());
        }

        /// <summary>
        /// Same steps as InitProgressContainer, but each row waits for the end of a frame,
        /// spreading the work out; isInitContainer stays false until the last row, so Update does
        /// not scroll mid-build.
        /// </summary>
        IEnumerator InitProgressAsync()
        {
            if (craftButtonObject != null)
                Destroy(craftButtonObject);

            if (noEmptySlotButton != null)
                Destroy(noEmptySlotButton);

            craftButtonObject = null;
            noEmptySlotButton = null;

            craftList = GameController.UserData.craftData.GetProcessWithType(currentPlace.Type);

            if (elementsList != null)
            {
                for (int i = 0; i < elementsList.Count; i++)
                {
                    pool.Release(elementsList[i]);
                }
            }

            elementsList = new List<TierProgress>(craftList.Count);

            for (int i = 0; i < craftList.Count; i++)
            {
                TierProgress item = pool.GetObject();
                item.gameObject.SetActive(true);
                item.transform.SetParent(ProgressContainer);
                // Reset after reparenting so pooled rows display at unit scale.
                item.transform.localScale = Vector3.one;
                item.Init(craftList[i], GetCompleteItem, OpenSelectTierWindow, PressSkip, i, NoFreePlacesAction);
                elementsList.Add(item);
                yield return new WaitForEndOfFrame();
            }

            SortChilds();

            contentHeight = ProgressContainer.GetComponent<RectTransform>().rect.height;
            CheckCurrentSlotState();
            isInitContainer = true;
        }

        

        void SortChilds()
        {
            // Sibling indices 0 to n−1 follow the sorter's order, so rows appear in that order;
            // the button added later by SetParent goes after them as the last child.
            elementsList.Sort(new CraftWindowSorter());

            for (int i = 0; i < elementsList.Count; i++)
            {
                elementsList[i].transform.SetSiblingIndex(i);
            }
        }

        void NoFreePlacesAction()
        {
            isNoFreePlaces = true;
        }

        void Update()
        {
            // Scrolls to the bottom whenever the content height has changed since the last
            // measurement, once building is done and the place still has a free slot.
            if (Math.Abs(contentHeight - contentRect.rect.height) > 0f && isInitContainer == true && !isPlaceIsFull)
            {
                ScrollList();
            }
        }

        /// <summary>
        /// up pins the content to the top; otherwise it shifts the content by the overflow, for
        /// example 900 content over a 600 viewport gives y = 300, and content shorter than the
        /// viewport gives 0.
        /// </summary>
        void ScrollList(bool up = false)
        {
            if (up)
            {
                contentRect.anchoredPosition = new Vector2(0, 0);
                return;
            }
            contentHeight = contentRect.rect.height;
            float result = contentHeight - viewPortHeight > 0 ? contentHeight - viewPortHeight : 0;
            contentRect.anchoredPosition = new Vector2(0, result);
        }

        /// <summary>
        /// After a skip the rows' finish times may change, so the order is recomputed; isSaveState
        /// keeps the type if a child window follows.
        /// </summary>
        void PressSkip()
        {
            isSaveState = true;
            SortChilds();
        }

        private void CheckCurrentSlotState()
        {
            craftList = GameController.UserData.craftData.GetProcessWithType(currentPlace.Type);
            // Free slots are the graded capacity minus the running processes; with capacity 5 and
            // 3 processes the header shows 2 and the button shows "2/5".
            int emptySlot = currentPlace.GradableSize.GetValue() - craftList.Count;
            emptySlotCountHeader.SetParams(emptySlot);
            if (emptySlot > 0)
            {
                isPlaceIsFull = false;

                if (craftButtonObject == null)
                {
                    // The click listener is added only when the button is created, so reuse
                    // through SetActive does not stack handlers.
                    craftButtonObject = ObjectPool.Instantiate(craftButtonPrefab, Vector3.zero, Quaternion.identity, false);

                    // The counter label is found by the child name "slotsCount"; if the prefab has
                    // no such child, emptySlotCount is null and the SetParams call below throws.
                    emptySlotCount = craftButtonObject.GetComponentsInChildren<UILocale>().FirstOrDefault(go => go.name == "slotsCount");

                    Button but = craftButtonObject.GetComponent<Button>();
                    but.onClick.AddListener(OpenSelectTierWindow);
                }
                else
                {
                    craftButtonObject.SetActive(true);
                }

                // SetParent moves the button to the end of the container's children, after the
                // progress rows.
                craftButtonObject.transform.SetParent(ProgressContainer);
                emptySlotCount.SetParams(emptySlot + "/" + currentPlace.GradableSize.GetValue());

                if (noEmptySlotButton != null)
                {
                    noEmptySlotButton.SetActive(false);
                }
            }
            else
            {
                isPlaceIsFull = true;

                if (noEmptySlotButton == null)
                {
                    noEmptySlotButton = ObjectPool.Instantiate(noEmptySlotButtonPrefab, Vector3.zero, Quaternion.identity, false);
                }
                else
                {
                    noEmptySlotButton.SetActive(true);
                }

                noEmptySlotButton.transform.SetParent(ProgressContainer);

                if (craftButtonObject != null)
                {
                    craftButtonObject.SetActive(false);
                }
            }

        }

        /// <summary>
        /// Callback from a finished row: the row returns to the pool, the slot count is refreshed
        /// and the grade items are re-initialised.
        /// </summary>
        private void GetCompleteItem(TierProgress progressItem)
        {
            pool.Release(progressItem);
            elementsList.Remove(progressItem);
            CheckCurrentSlotState();
            InitGradeContainer();
        }

        public override void Destroy()
        {
            // While a no-free-places flow is open, the rows and grade subscriptions are kept so
            // the window can be restored.
            if (isNoFreePlaces)
            {
                return;
            }
            for (int i = 0; i < elementsList.Count; i++)
            {
                pool.Release(elementsList[i]);
            }
            elementsList.Clear();

            if ((isInitEvents == true) && gradeList != null)
            {
                for (int i = 0; i < gradeList.Count; i++)
                {
                    // Grade items are re-initialised with the current place before their handler
                    // is removed.
                    gradeList[i].Init(currentPlace);
                    if ((isInitEvents == true))
                    {
                        gradeList[i].GradePlace -= OnGradePlace;
                    }
                }

                if (isInitEvents == true)
                {
                    isInitEvents = false;
                }
            }
        }

        /// <summary>
        /// Logs "opened" for the new tab and "closed" for the previous one from this.type before
        /// overwriting it; InitWindow runs only while the object is active, and inactive windows
        /// rebuild in OnEnable.
        /// </summary>
        private void OnChangeToggle(CustomResourceType type)
        {
            if (isFirstToggle)
            {
                switch (type)
                {
                    case CustomResourceType.Body:
                        GAHelper.Instance.DesignEvent("CraftBodyPopupOpened", "Switch tab");
                        break;
                    case CustomResourceType.Chassis:
                        GAHelper.Instance.DesignEvent("CraftChassisPopupOpened", "Switch tab");
                        break;
                    case CustomResourceType.Engine:
                        GAHelper.Instance.DesignEvent("CraftEnginePopupOpened", "Switch tab");
                        break;
                }

                switch (this.type)
                {
                    case CustomResourceType.Body:
                        GAHelper.Instance.DesignEvent("CraftBodyPopupClosed", "Switch tab");
                        break;
                    case CustomResourceType.Chassis:
                        GAHelper.Instance.DesignEvent("CraftChassisPopupClosed", "Switch tab");
                        break;
                    case CustomResourceType.Engine:
                        GAHelper.Instance.DesignEvent("CraftEnginePopupClosed", "Switch tab");
                        break;
                }
            }
            isFirstToggle = true;
            this.type = type;

            if (gameObject.activeSelf)
            {
                InitWindow();
            }
        }

        /// <summary>
        /// Each toggle handler ignores the "turned off" call, so a switch between tabs acts only
        /// once, for the toggle that turned on.
        /// </summary>
        public void OnChangeChassisToggle(bool value)
        {
            if (value)
            {
                shassisHeader.SetActive(true);
                bodyHeader.SetActive(false);
                engineHeader.SetActive(false);
                OnChangeToggle(CustomResourceType.Chassis);
            }
        }

        public void OnChangeBodyToggle(bool value)
        {
            if (value)
            {
                shassisHeader.SetActive(false);
                bodyHeader.SetActive(true);
                engineHeader.SetActive(false);
                OnChangeToggle(CustomResourceType.Body);
            }
        }

        public void OnChangeEngineToggle(bool value)
        {
            if (value)
            {
                shassisHeader.SetActive(false);
                bodyHeader.SetActive(false);
                engineHeader.SetActive(true);
                OnChangeToggle(CustomResourceType.Engine);
            }
        }

        private void InitWindow()
        {
            isInitContainer = false;
            currentPlace = GameController.CraftPlaceController.GetPlace(type);
            InitGradeContainer();
            InitProgressContainer();
        }

        /// <summary>
        /// Re-initialises every grade item with the current place on each call, but adds
        /// OnGradePlace only when isInitEvents is false.
        /// </summary>
        private void InitGradeContainer()
        {
            if (gradeList != null)
            {
                for (int i = 0; i < gradeList.Count; i++)
                {
                    gradeList[i].Init(currentPlace);
                    if (isInitEvents == false)
                    {
                        gradeList[i].GradePlace += OnGradePlace;
                    }
                }

                if (isInitEvents == false)
                {
                    isInitEvents = true;
                }
            }
        }

        void OnGradePlace(CraftPlaceGradeType craftPlaceGradeType)
        {
            if (craftPlaceGradeType == CraftPlaceGradeType.size)
            {
                // A size upgrade can change the largest place, so the pool cap is recomputed
                // before the rebuild.
                pool.MaxInstances = GetMaSize();
            }
            InitProgressContainer();
        }

        public void OpenSelectTierWindow()
        {
            SoundsController.instance.PlaySound(SoundEvent.clickCraft);
            // Both branches set isSaveState, so returning from the tier window or the message box
            // reopens on the same tab.
            if (currentPlace.IsHaveEmptyPlace())
            {
                isSaveState = true;
                switch (currentPlace.Type)
                {
                    case CustomResourceType.Body:
                        GAHelper.Instance.DesignEvent("CraftBodyPopupClosed", "TierPopup");
                        break;
                    case CustomResourceType.Chassis:
                        GAHelper.Instance.DesignEvent("CraftChassisPopupClosed", "TierPopup");
                        break;
                    case CustomResourceType.Engine:
                        GAHelper.Instance.DesignEvent("CraftEnginePopupClosed", "TierPopup");
                        break;
                }
                WindowManager.WindowManager.Open(WindowId.SelectTierWindow, new WindowData.CraftWindowData(currentPlace.Type));
            }
            else
            {
                isSaveState = true;
                WindowManager.WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData { bodyKey = "No free places!" });
            }
        }

        public override void ResetState()
        {
            base.ResetState();
            isSaveState = false;
        }

        public override void BackButtonProcesseor()
        {
            Close();
        }
    }

    class CraftWindowSorter : IComparer<TierProgress>
    {

        /// <summary>
        /// Order: rows without a process go last; finished rows (time left ≤ 0) come before running
        /// ones; running rows go by least time left; finished rows go by ascending detailId. With
        /// the clock at 1000 and end times 1030 and 1010, the 1010 row sorts first.
        /// </summary>
        public int Compare(TierProgress x, TierProgress y)
        {
            if (x == y)
            {
                return 0;
            }
            if (x.ProcessItem == null)
            {
                return 1;
            }
            if (y.ProcessItem == null)
            {
                return -1;
            }

            int spentX = x.ProcessItem.endTime - GameController.CurrentUnixTime;
            int spentY = y.ProcessItem.endTime - GameController.CurrentUnixTime;

            if (spentX <= 0 && spentY > 0)
            {
                return -1;
            }
            else if (spentX >= 0 && spentY < 0)
            {
                return 1;
            }
            else if (spentX >= 0 && spentY >= 0)
            {
                return spentX < spentY ? -1 : 1;
            }
            else if (spentX < 0 && spentY < 0)
            {
                return x.ProcessItem.detailId < y.ProcessItem.detailId ? -1 : 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
