/*
 * Drives one bottom-panel button. Init picks its label token, icon and notification key from the
 * view type, and for the starting view opens that view's HUD windows and plays the show animation.
 * Clicks and the panel controller switch the button between shown and hidden through PlayOpenAnim
 * and PlayHideAnim, which set opposing animator triggers, record isActive and refresh the edge
 * arrows from the 1-based index. The panel learns which view was chosen through the callbacks that
 * Init receives.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UI;
using Assets.Scripts.UI.WindowManager;
using UnityEngine.UI;
using System;

namespace Assets.Scripts.UI.BottomPanel
{
	public class AnimatorItem : MonoBehaviour
	{
		[SerializeField]
		Animator
			animator;
		
		/// <summary>
		/// True while the show animation was the last one requested; OnClick uses it to skip a
		/// second open and move request.
		/// </summary>
		bool
			isActive;
		
		[SerializeField]
		Image
			iconImage;
		
		[SerializeField]
		UILocale
			textLocale;
		
		ViewPathType
			type;
		
		Action<ViewPathType>
			onClickAction;
		Action<ViewPathType>
			onNonActiveClickAction;
		
		/// <summary>
		/// 1-based position in the panel; CheckArrows compares it with countBottomItems from the
		/// general settings.
		/// </summary>
		int
			index;
		[SerializeField]
		Image
			LeftArrow;
		[SerializeField]
		Image
			RightArrow;
		
		string
			ToShowOutEmty = "ToShowOutEmpty";
		string
			ToHideOutEmty = "ToHideOutEmpty";
		[SerializeField]
		string
			playerIcon = "button_icon_3";
		[SerializeField]
		string
			shopIcon = "button_icon_5";
		[SerializeField]
		string
			detailsIcon = "button_icon_2";
		[SerializeField]
		string
			unitsIcon = "button_icon_4";
		[SerializeField]
		string
			carCraftIcon = "button_icon_1";
		[SerializeField]
		string
			collectionIcon = "icon_collection";
		
		private void Awake()
		{
			isActive = false;
		}
		
		/// <summary>
		/// isTarget marks the view the game starts in. The ToPlayer case never calls
		/// notification.Init, and types outside the five handled cases keep the prefab's text and
		/// icon.
		/// </summary>
		public void Init(ViewPathType type, Action<ViewPathType> onClickAction, int index, bool isTarget, Action<ViewPathType> onNonActiveClickAction = null )
		{
			this.type = type;
			this.onClickAction = onClickAction;
			this.onNonActiveClickAction = onNonActiveClickAction;
			this.index = index;
			
			UINotification
				notification = gameObject.GetComponent<UINotification>();
			
			switch (type)
			{
			case ViewPathType.Shop1:
				textLocale.SetNewToken(@"SHOP_BOTTOM_ITEM");
				iconImage.sprite = Game.Logic.GameController.IconsManager.GetIcon (shopIcon);
				notification.Init("shop");
				break;
			case ViewPathType.ToCrafting2:
				textLocale.SetNewToken(@"AUTO_BOTTOM_ITEM");
				if (isTarget)
				{
					WindowManager.WindowManager.Open(WindowId.CarCraftBottomHUD);
					WindowManager.WindowManager.Open(WindowId.CarCraftRightHUD);
				}
				
				iconImage.sprite = Game.Logic.GameController.IconsManager.GetIcon (carCraftIcon);
				notification.Init("cars");
				break;
			case ViewPathType.ToPlayer:
				textLocale.SetNewToken(@"PLAYER_BOTTOM_ITEM");
				if (isTarget)
				{
					WindowManager.WindowManager.Open (WindowId.TapButtonWindow);
					WindowManager.WindowManager.Open (WindowId.QuestPanelWindow);
					WindowManager.WindowManager.Open (WindowId.RightBossWindow);
					WindowManager.WindowManager.Open (WindowId.LeftBossWindow);
				}
				
				iconImage.sprite = Game.Logic.GameController.IconsManager.GetIcon (playerIcon);
				break;
			case ViewPathType.ToUnit:
				textLocale.SetNewToken(@"UNIT_BOTTOM_ITEM");
				iconImage.sprite = Game.Logic.GameController.IconsManager.GetIcon (unitsIcon);
				notification.Init("units");
				break;
			case ViewPathType.CollectionPlace:
				textLocale.SetNewToken(@"COLLECTION_BOTTOM_ITEM");
				iconImage.sprite = Game.Logic.GameController.IconsManager.GetIcon (collectionIcon);
				notification.Init("collection");
				break;
			default:
				break;
			}
			
			if (isTarget)
			{
				PlayOpenAnim();
			}
		}
		
		/// <summary>
		/// An inactive item opens itself and reports its type, while onNonActiveClickAction is
		/// invoked on every click, active or not.
		/// </summary>
		public void OnClick()
		{
			if (!isActive) {
				PlayOpenAnim ();
				onClickAction.SafeInvoke(type);
			}
			onNonActiveClickAction.SafeInvoke(type);
		}
		
		/// <summary>
		/// With 5 items, index 1 hides the left arrow, index 5 hides the right one, and indices 2
		/// to 4 show both. An arrow not matched by any case keeps its current alpha.
		/// </summary>
		private void CheckArrows()
		{
			if(index == 1)
			{
				HideLeftArrow(true);
			}
			
			if(index == GameController.ConfigManager.GeneralSettings.countBottomItems)
			{
				HideRightArrow(true);
			}
			
			if(index > 1  && index < GameController.ConfigManager.GeneralSettings.countBottomItems)
			{
				HideLeftArrow(false);
				HideRightArrow(false);
			}
		}
		
		public void PlayOpenAnim()
		{
			// Clearing the opposite trigger first keeps a still-pending hide trigger from firing
			// after this show request.
			animator.ResetTrigger(ToHideOutEmty);
			animator.SetTrigger(ToShowOutEmty);
			isActive = true;
			CheckArrows();
		}
		
		public void PlayHideAnim()
		{
			animator.ResetTrigger(ToShowOutEmty);
			animator.SetTrigger(ToHideOutEmty);
			isActive = false;
			CheckArrows();
		}
		
		/// <summary>
		/// Clears a hide trigger that is still set, so it cannot start the hide transition again.
		/// </summary>
		public void CompleteHideAnimation()
		{
			animator.ResetTrigger(ToHideOutEmty);
		}
		
		public void CompleteShowAnimation()
		{
			animator.ResetTrigger(ToShowOutEmty);
		}
		
		public ViewPathType Type
		{get{return type;}}
		
		/// <summary>
		/// Hides the arrow by setting alpha to 0 and shows it by setting alpha to 1, keeping its
		/// RGB.
		/// </summary>
		private void HideLeftArrow(bool hide)
		{
			Color
				col = LeftArrow.color;
			col.a = hide
				? 0
					: 1;
			LeftArrow.color = col;
		}
		
		private void HideRightArrow(bool hide)
		{
			Color
				col = RightArrow.color;
			col.a = hide
				? 0
					: 1;
			RightArrow.color = col;
		}
	}
}
