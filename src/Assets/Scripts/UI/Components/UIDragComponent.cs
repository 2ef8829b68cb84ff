/*
 * Lets a detail item be dragged out of its list after a long press; otherwise the drag scrolls the
 * list. On begin drag, a long enough press on an item with an area and resource, whose renderer is
 * neither busy nor selected, spawns a pooled copy under the area and hands the drag to it.
 * Otherwise the original marks itself as moving the list. The copy links back through original, so
 * Renderer, IsMoveList and clicks resolve to the source item. When the copy's drag ends, the copy
 * returns to the pool and, for a craft-place item, UnselectAction is raised. Without SetArea, no
 * copy is ever made.
 */
using System;
using Assets.Scripts.Game.Configs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class UIDragComponent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        #region Fields

        [SerializeField] private float holdToDrag = 0.5f;
        [SerializeField] private PointerUpDownChecker pointerChecker;

        private Transform area;
        private RectTransform itemsContainer;
        private Action<DetailItemRenderer> startDragAction;
        private DetailItemRenderer itemRenderer;

        /// <summary>
        /// Set only on a drag copy, pointing at the item it was cloned from; it is null on the item
        /// itself.
        /// </summary>
        private UIDragComponent original;
        /// <summary>
        /// The live copy, cleared when that copy ends its drag.
        /// </summary>
        private UIDragComponent dragCopy;
        private bool isMoveList;
        private bool isCraftPlace;
        private int index;

        public Action<OneCustomResourceConfig, int> UnselectAction;
        public Action<OneCustomResourceConfig, int, bool> ClickAction;

        #endregion

        #region Properties

        public OneCustomResourceConfig Resource { get; set; }

        public bool IsMoveList
        {
            // A copy reports its source's flag.
            get { return original != null ? original.isMoveList : isMoveList; }
        }

        public bool IsSelected
        {
            get { return Renderer != null && Renderer.IsSelected; }
        }

        public DetailItemRenderer Renderer
        {
            get
            {
                if (original != null)
                {
                    return original.Renderer;
                }
                if (itemRenderer == null)
                {
                    // Found once among the parents and then cached. A copy always defers to its
                    // source.
                    itemRenderer = GetComponentInParent<DetailItemRenderer>();
                }
                return itemRenderer;
            }
        }

        public bool IsCraftPlace
        {
            set { isCraftPlace = value; }
        }

        public int Index
        {
            set { index = value; }
        }

        #endregion

        #region Public methods

        public void InitDragComponent(OneCustomResourceConfig resource)
        {
            Resource = resource;
            original = null;
            isMoveList = false;
        }

        public void SetArea(Transform area, Transform items, Action<DetailItemRenderer> startDragAction, ScrollRect scrollRect)
        {
            this.area = area;
            itemsContainer = items as RectTransform;
            this.startDragAction = startDragAction;
        }

        public void CallClickClonedItem()
        {
            // A click on a copy acts for the source: the source's renderer is selected, and
            // ClickAction gets its resource, its index and true.
            UIDragComponent source = original != null ? original : this;
            if (source.Renderer != null)
            {
                source.Renderer.IsSelected = true;
            }
            source.ClickAction.SafeInvoke(source.Resource, source.index, true);
        }

        #endregion

        #region Drag

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Without a checker, every drag counts as a long press. For example, a 0.3 s hold with
            // holdToDrag at 0.5 makes this drag a list scroll.
            bool longPress = pointerChecker == null || pointerChecker.HoldTime >= holdToDrag;
            // Scrolls instead when the press is short, when no area or resource is set, or when
            // the renderer is in progress or already selected.
            isMoveList = !longPress || area == null || Resource == null || (Renderer != null && (Renderer.IsProgress || Renderer.IsSelected));

            if (isMoveList)
            {
                return;
            }

            // The copy starts at the item's world position, and SetParent with true keeps it there
            // under the area.
            GameObject copy = ObjectPool.Instantiate(gameObject, transform.position, transform.rotation);
            copy.transform.SetParent(area, true);
            dragCopy = copy.GetComponent<UIDragComponent>();
            dragCopy.original = this;
            dragCopy.Resource = Resource;
            dragCopy.index = index;

            CanvasGroup group = copy.GetComponent<CanvasGroup>();
            if (group != null)
            {
                // Lets raycasts pass through the copy, so objects beneath it still receive the
                // pointer.
                group.blocksRaycasts = false;
            }

            // Redirecting pointerDrag makes the EventSystem send the following OnDrag and
            // OnEndDrag calls to the copy instead of this item.
            eventData.pointerDrag = copy;
            startDragAction.SafeInvoke(Renderer);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (original == null)
            {
                if (isMoveList)
                {
                    ScrollList(eventData.delta);
                }
                return;
            }

            // The copy moves by the pointer's delta on each drag event.
            transform.position += (Vector3) eventData.delta;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (original == null)
            {
                // The original only resets its scroll flag.
                isMoveList = false;
                return;
            }

            // Dropped on no slot: the copy goes; a detail dragged off its craft place leaves it.
            UIDragComponent source = original;
            // Clears the source's reference before the copy goes back to the pool.
            original.dragCopy = null;
            ObjectPool.Destroy(gameObject);
            if (source.isCraftPlace)
            {
                source.UnselectAction.SafeInvoke(source.Resource, source.index);
            }
        }

        private void ScrollList(Vector2 delta)
        {
            // The container's parent serves as the view the content is measured against.
            RectTransform view = itemsContainer != null ? itemsContainer.parent as RectTransform : null;
            if (view == null)
            {
                return;
            }

            // An axis scrolls only when the content is larger than the view. For example, content
            // 300 wide in a 400-wide view never moves sideways.
            if (itemsContainer.rect.width <= view.rect.width)
            {
                delta.x = 0f;
            }
            if (itemsContainer.rect.height <= view.rect.height)
            {
                delta.y = 0f;
            }
            itemsContainer.anchoredPosition += delta;
        }

        #endregion
    }
}
