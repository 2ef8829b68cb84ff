/*
 * Drives a draggable plate for one custom resource. Pressing starts a hold timer in Update, and
 * only after the plate is held for timeEnd (0.5 s) does a drag move it. A drag that begins earlier
 * sets isMoveList, and the plate then ignores drag events until the next press. A drag that is
 * allowed reparents the plate into dragArea and moves it by the pointer delta. When the drag ends,
 * the plate goes back to the pool and the unselect callback is called with true; the deselect
 * button does the same with false. FillPlate must run first, because both paths read the resource
 * and the drag area.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.WindowManager;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Components
{
    public class PlateTtxContainer : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private List<TTxReplacer> ttxList;

        private Transform dragArea;
        private float scaleFactor;

        private OneCustomResourceConfig resource;

        private bool isPointerDonw;
        private float timeEnd = 0.5f;
        private float holdTime;
        private bool isCanDrag;
        private bool isMoveList;

        private System.Action<CustomResourceType, bool> unselectAction;

        private void Awake()
        {
            this.scaleFactor = WindowManager.WindowManager.Instance.GetScaleFactor();
        }

        public void FillPlate(OneCustomResourceConfig resource, Transform dragArea, System.Action<CustomResourceType, bool> unselectAction)
        {
            this.resource = resource;
            GameController.utils.InitTTXList(ttxList, resource);

            this.dragArea = dragArea;

            this.unselectAction = unselectAction;
        }
        public OneCustomResourceConfig Resource => resource;

        public void OnDrag(PointerEventData eventData)
        {
            if (isMoveList)
            {
                return;
            }

            if (!isCanDrag)
            {
                isMoveList = true;
                return;
            }
            // Moves by the pointer delta divided by the window scale factor; for example, a
            // 20-pixel delta at factor 2 moves the plate by 10.
            this.transform.position += (Vector3)eventData.delta / this.scaleFactor;
            // Turns off raycast blocking during the drag so that pointer raycasts reach objects
            // beneath the plate.
            if (canvasGroup != null)
                canvasGroup.blocksRaycasts = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (isMoveList)
            {
                return;
            }

            if (!isCanDrag)
            {
                isMoveList = true;
                return;
            }

            transform.SetParent(dragArea);
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            if (isMoveList)
            {
                return;
            }
            if (!isCanDrag)
            {
                isMoveList = true;
                return;
            }
            if (canvasGroup != null)
                canvasGroup.blocksRaycasts = true;

            // Returns the plate to the pool, then reports the resource type with true, marking it
            // as ended by a drag.
            ObjectPool.Destroy(gameObject);
            unselectAction?.Invoke(resource.type, true);
        }

        private void Update()
        {
            if (isPointerDonw)
            {
                holdTime += Time.deltaTime;
                // Once an early drag has set isMoveList, holding longer no longer enables dragging
                // for this press.
                if (holdTime >= timeEnd && !isMoveList)
                {
                    isCanDrag = true;
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPointerDonw = false;
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            isPointerDonw = true;
            // Each press clears all drag flags and the hold time, so every gesture starts fresh.
            isCanDrag = false;
            isMoveList = false;
            holdTime = 0;
        }

        private void OnDestroy()
        {
            // Drops the callback so that it cannot be invoked after the plate is destroyed.
            unselectAction = null;
        }

        public void ClickDeselectButtonAction()
        {
            ObjectPool.Destroy(gameObject);
            unselectAction?.Invoke(resource.type, false);
        }
    }
}
