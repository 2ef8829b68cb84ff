/*
 * Builds the bottom navigation panel from the ordered view path types and keeps the highlighted
 * item in step with camera moves between views. Clicking an item starts a movement and hides the
 * previously active item. For moves not started by a click, transition-start events from the view
 * path controller highlight the destination. lastActiveItem records which item is shown, and
 * isClickMove tells the two paths apart until the transition ends.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using System.Collections.Generic;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.BottomPanel;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.BottomPanel
{
	public class BottomPanelController : MonoBehaviour
	{
		[SerializeField]
		GameObject
			itemPrefab;
	
		[SerializeField]
		GameObject
			itemsContainer;
	
		List<AnimatorItem>
			items;
	
		ViewPathType
			lastActiveItem;
	
		/// <summary>
		/// Set by a click and cleared when any transition ends, so the transition-start handler
		/// leaves click-driven moves alone.
		/// </summary>
		bool
			isClickMove;
		
		Dictionary<ViewPathType, string>
			tutorLabels;
	
		private void Awake()
		{
			items = new List<AnimatorItem> ();
		
			GameController.ViewPathController.OnCustomTransitionStart += ViewPathControllerOnOnTransitionStart;
			GameController.ViewPathController.OnTransitionEnd += ViewPathControllerOnOnTransitionEnd;
			
			tutorLabels = new Dictionary<ViewPathType, string> ();
			tutorLabels.Add (ViewPathType.ToPlayer, "DOWN_HUD_PLAYER");
			tutorLabels.Add (ViewPathType.ToCrafting2, "DOWN_HUD_CARS");
			tutorLabels.Add (ViewPathType.Shop1, "DOWN_HUD_SHOP");
			tutorLabels.Add (ViewPathType.ToUnit, "DOWN_HUD_UNITS");
			tutorLabels.Add (ViewPathType.CollectionPlace, "DOWN_HUD_COLLECTION");
		}
	
		private void ViewPathControllerOnOnTransitionEnd(ViewPathType viewPathType)
		{
			isClickMove = false;
		}
	
		/// <summary>
		/// The current item is hidden only if it is also the last active one. For a non-click move
		/// from ToPlayer to Shop1, the ToPlayer item hides, and Shop1 opens and becomes
		/// lastActiveItem.
		/// </summary>
		private void ViewPathControllerOnOnTransitionStart(ViewPathType current, ViewPathType destinations)
		{
			if (!isClickMove)
			{
				for (int i = 0; i < items.Count; i++)
				{
					if (items[i].Type == current && items [i].Type == lastActiveItem)
					{
						items[i].PlayHideAnim();
						break;
					}
				}

				for (int i = 0; i < items.Count; i++)
				{
					if (items[i].Type == destinations)
					{
						items[i].PlayOpenAnim();
						lastActiveItem = destinations;
						break;
					}
				}
			}
		}
	
		void OnDestroy()
		{
			GameController.ViewPathController.OnCustomTransitionStart -= ViewPathControllerOnOnTransitionStart;
		}
	
		/// <summary>
		/// Items get 1-based indices, so the third path type gets index 3. Only the ToUnit item
		/// receives the non-active click callback. tutorLabels must hold every ordered type, or its
		/// indexer throws KeyNotFoundException.
		/// </summary>
		private void Start()
		{
			List<ViewPathType>
				availablePathes = GameController.ViewPathController.OrderedPathTypes;
		
			ViewPathType
				startingView = GameController.TutorialController.GetStartView();
			lastActiveItem = startingView;
		
			for (int i = 0; i < availablePathes.Count; i++)
			{
				var 
					obj = ObjectPool.Instantiate (itemPrefab, Vector3.zero, Quaternion.identity, false) as GameObject;
				
				obj.transform.SetParent (itemsContainer.transform);
				AnimatorItem
					item = obj.GetComponent<AnimatorItem> ();
				if (availablePathes[i] == ViewPathType.ToUnit)
				{
					item.Init (availablePathes[i], OnClickItemAction,
					           i + 1, startingView == availablePathes [i], OnNonActiveClickAction);
				} else
				{
					item.Init (availablePathes[i], OnClickItemAction,
					           i + 1, startingView == availablePathes [i]);
				}

				MarkFromTutor(item.gameObject, tutorLabels[availablePathes[i]]);

				items.Add (item);
			}
		}

		/// <summary>
		/// Each child Image named Place adds one TutorTargetButton to the item root, pointing at
		/// that image's RectTransform.
		/// </summary>
		void MarkFromTutor(GameObject markGO, string tutor_id)
		{
			Image[] ims = markGO.GetComponentsInChildren<Image> ();
			
			foreach (var im in ims)
			{
				if (im.gameObject.name != "Place")
				{
					continue;
				}
				
				TutorTargetButton
					tutorButton = markGO.AddComponent<TutorTargetButton>();
				tutorButton.ID = tutor_id;
				tutorButton.elem = im.GetComponent<RectTransform>();
			}
		}
		
		/// <summary>
		/// Clicking the units item while already in the units view scrolls back to the first unit
		/// view.
		/// </summary>
		void OnNonActiveClickAction(ViewPathType type)
		{
			if (type == ViewPathType.ToUnit
			    && GameController.ViewPathController.GetCurrentViewPathType () == ViewPathType.ToUnit)
			{
				GameController.ViewPathController.ScrollToFirstUnitView ();
			}
		}

		/// <summary>
		/// isClickMove is set before StartMovement so that any transition-start event during this
		/// move is ignored; the clicked item has already played its own open animation.
		/// </summary>
		private void OnClickItemAction(ViewPathType type)
		{
			isClickMove = true;
			GameController.ViewPathController.StartMovement(type, false);
		
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].Type == lastActiveItem)
				{
					items[i].PlayHideAnim();
					break;
				}
			}
		
			lastActiveItem = type;
		}

		/// <summary>
		/// On the first enable this runs before Start, so items is still empty and nothing happens;
		/// later enables re-highlight the item for the current view.
		/// </summary>
		void OnEnable()
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].Type == GameController.ViewPathController.GetCurrentViewPathType())
				{
					items[i].PlayOpenAnim();
					lastActiveItem = GameController.ViewPathController.GetCurrentViewPathType();
					break;
				}
			}
		}
	}
}
