/*
 * One car-craft slot that takes a single detail of a fixed resource type. AddDetail shows the
 * detail by pulling a PlateTtxContainer from the object pool and parenting it under the slot. The
 * plate reports deselection back through UnselectAction, which forwards to the owner's
 * unselectAction. Init also calls Reset, so a reused slot starts empty. Destroy drops the
 * callbacks and returns the plate to the pool.
 */
using Assets.Scripts.Game.Configs;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class CraftCarPlace : MonoBehaviour
    {
        [SerializeField]
        private CustomResourceType type;

        /// <summary>
        /// The detail now in the slot. UnselectAction can clear isHaveResource while this still
        /// holds the last detail.
        /// </summary>
        private OneCustomResourceConfig resource;
        private bool isHaveResource;

        private Action<CustomResourceType> clickAction;
        private Action SetDataAction;

        [SerializeField]
        private Transform dragArea;

        [SerializeField]
        private PlateTtxContainer containerPrefab;
        private PlateTtxContainer container;

        public Action<OneCustomResourceConfig, bool> unselectAction;

        public void Init(Action<CustomResourceType> clickAction, Action SetDataAction, Action<OneCustomResourceConfig, bool> unselectAction)
        {
            Reset();
            // The click callback is added with += rather than assigned. Destroy is what clears it
            // back to null.
            this.clickAction += clickAction;
            this.SetDataAction = SetDataAction;
            resource = null;
            isHaveResource = false;
            this.unselectAction = unselectAction;
        }

        public void Destroy()
        {
            clickAction = null;
            SetDataAction = null;
            if(container != null)
            {
                ObjectPool.Destroy(container.gameObject);
                container = null;
            }
        }

        /// <summary>
        /// Any plate already shown goes back to the pool first, so a fresh plate is made on every
        /// call. The data callback runs only after the plate is filled.
        /// </summary>
        public void AddDetail(OneCustomResourceConfig resource)
        {
            this.resource = resource;
            isHaveResource = true;
            if(container != null)
            {
                ObjectPool.Destroy(container.gameObject);
                container = null;
            }


            if(container == null)
            {
                GameObject go = ObjectPool.Instantiate(containerPrefab.gameObject, Vector3.zero, Quaternion.identity,false);
                // The plate is parented and then re-anchored at zero so it sits centred in the
                // slot whatever pooled position it had.
                go.transform.SetParent(transform);
                go.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                container = go.GetComponent<PlateTtxContainer>();
            }
            container.FillPlate(resource, dragArea, UnselectAction);

            SetDataAction.SafeInvoke();
        }

        /// <summary>
        /// The slot only counts as empty when the reported type matches this slot's type. The owner
        /// is told in every case, with the last stored detail and whether a drag caused it.
        /// </summary>
        private void UnselectAction(CustomResourceType type, bool isDrag)
        {
            if (type == Type)
            {
                isHaveResource = false;
            }
            unselectAction.SafeInvoke(resource, isDrag);           
        }

        /// <summary>
        /// Clears the detail and the plate but keeps all three callbacks.
        /// </summary>
        public void Reset()
        {
            resource = null;
            isHaveResource = false;
            if (container != null)
            {
                ObjectPool.Destroy(container.gameObject);
                container = null;
            }
        }

        public CustomResourceType Type
        {
            get
            {
                return type;
            }
        }

        public OneCustomResourceConfig Resource
        {
            get
            {
                return resource;
            }
        }

        public bool IsHaveResource
        {
            get
            {
                return isHaveResource;
            }
        }

        public void ClickAction()
        {
            clickAction.SafeInvoke(type);
        }

        /// <summary>
        /// Does nothing on an empty slot. Otherwise it triggers the plate's own deselect action.
        /// </summary>
        public void ResetDetail()
        {
            if(container != null)
            {
                container.ClickDeselectButtonAction();
            }
        }
    }
}
