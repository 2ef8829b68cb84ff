/*
 * Drop target that routes a dragged detail into the matching car-craft slot. A dragged list item
 * goes to the first slot whose type matches its resource. The dragged copy is then destroyed
 * through the object pool. A dragged slot plate is added to every slot of its resource's type.
 */
using Assets.Scripts.Game.Configs;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Components
{
    public class DropSlot : MonoBehaviour, IDropHandler
    {
        [SerializeField]
        private List<CraftCarPlace> places;


        public void OnDrop(PointerEventData eventData)
        {
            if (eventData.pointerDrag != null)
            {
                var component = eventData.pointerDrag.GetComponent<UIDragComponent>();
                var placeContainer = eventData.pointerDrag.GetComponent<PlateTtxContainer>();
                if (component != null)
                { 

                    // Drags that are scrolling the list, items already selected, and details still
                    // being crafted are not accepted as drops.
                    if (component.IsMoveList)
                    {
                        return;
                    }
                    if (component.IsSelected)
                    {
                        return;
                    }
                    if(component.Renderer != null && component.Renderer.IsProgress)
                    {
                        return;
                    }


                    OneCustomResourceConfig detail = component.Resource;
                    
                    for (int i = 0; i < places.Count; i++)
                    {
                        var place = places[i];
                        // A null resource matches no slot, so the drop is ignored.
                        if (detail == null || detail.type != place.Type)
                        {

                            continue;
                        }

                        // Only the first matching slot takes the detail. The dragged copy's click
                        // handling runs first, then the copy returns to the pool. The early return
                        // also skips the plate branch below.
                        component.CallClickClonedItem();
                        place.AddDetail(detail);
                        ObjectPool.Destroy(component.gameObject);
                        return;
                    }

                }

                // Plates are not limited to one slot. Every slot of the matching type gets the
                // resource, and the plate itself is not destroyed here.
                if(placeContainer != null)
                {
                    for (int i = 0; i < places.Count; i++)
                    {
                        if(places[i].Type == placeContainer.Resource.type)
                        {
                            places[i].AddDetail(placeContainer.Resource);
                        }
                    }
                }
            }
        }
    }
}
