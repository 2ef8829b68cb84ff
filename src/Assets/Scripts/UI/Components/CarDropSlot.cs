/*
 * Drop target that routes a dragged part to the craft place of the matching type. A dragged
 * UIDragComponent is refused when it is a move list, already selected, or still in progress.
 * Otherwise the first matching place takes it and the dragged object goes back to the pool. A
 * PlateTtxContainer adds its resource to every place whose type matches.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Components
{
	public class CarDropSlot : MonoBehaviour, IEventSystemHandler, IDropHandler
	{
		[SerializeField]
		private List<CraftCarPlace> places;

		public void OnDrop(PointerEventData eventData)
		{
			if (eventData.pointerDrag != null)
			{
				UIDragComponent component = eventData.pointerDrag.GetComponent<UIDragComponent>();
				PlateTtxContainer component2 = eventData.pointerDrag.GetComponent<PlateTtxContainer>();
				OneCustomResourceConfig oneCustomResourceConfig = null;
				if (component != null)
				{
					if (component.IsMoveList)
					{
						return;
					}
					oneCustomResourceConfig = component.Resource;
					if (component.IsSelected)
					{
						return;
					}
					if (component.Renderer != null && component.Renderer.IsProgress)
					{
						return;
					}
				}
				if (oneCustomResourceConfig != null)
				{
					for (int i = 0; i < this.places.Count; i++)
					{
						if (this.places[i].Type == oneCustomResourceConfig.type)
						{
							this.places[i].AddDetail(oneCustomResourceConfig);
							// The clone's click callback runs before the dragged object is
							// destroyed.
							component.CallClickClonedItem();
							ObjectPool.Destroy(component.gameObject);
							return;
						}
					}
				}
				// This is reached when the dragged object has no UIDragComponent, when its
				// resource is null, or when no place matched. Unlike the branch above it has no
				// early return, so every matching place receives the detail.
				if (component2 != null)
				{
					for (int j = 0; j < this.places.Count; j++)
					{
						if (this.places[j].Type == component2.Resource.type)
						{
							this.places[j].AddDetail(component2.Resource);
						}
					}
				}
			}
		}
	}
}
