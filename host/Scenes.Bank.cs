// The bank's part of the UI scene: the bank and mini bank windows' plates, promo panels and toggles, the
// offer and daily bonus windows' parts, wired as their prefabs and the scene's inspector bindings would be.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.Bank;
using Assets.Scripts.UI.Components.BossWindow;
using Assets.Scripts.UI.Components.LeftButtons;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Scenes
	{
		static partial void BankParts(string scene, GameObject root)
		{
			if (scene != "UI") return;

			// the storage grade rows' price drawers: every resource change (a pack bought, a reward) redraws them
			foreach (var row in Object.FindObjectsOfType<Assets.Scripts.Game.Logic.OneInventoryGrade>())
				Deep(row, 3);

			// the message box that shows a video's reward: its price and reward drawers are a concrete drawer in the prefab
			var box = Object.FindObjectOfType<MessageBox>();
			foreach (var drawer in new[] { "priceContainer", "rewardResource" })
				if (Get<BaseResourceDrawer>(box, drawer) == null)
					Set(box, drawer, BankPart<ResourceDrawer>(box, drawer));
			Deep(box, 2);

			var bank = Object.FindObjectOfType<BankWindow>();
			var rotation = Get<BankRotationController>(bank, "rotationController");
			var panels = new List<BasePromoBankPanel>
			{
				BankPanel<DropSaleOffer>(rotation, BankPromoBlockType.DropPrice),
				BankPanel<OfferPanel>(rotation, BankPromoBlockType.Offer),
				BankPanel<VideoPanel>(rotation, BankPromoBlockType.Video),
				BankPanel<BasePromoBankPanel>(rotation, BankPromoBlockType.InfoPanel),
				BankPanel<EnergyVideoPanel>(rotation, BankPromoBlockType.FuelVideo),
			};
			Set(rotation, "panels", panels);
			Deep(rotation, 3);
			// the offer panel's price: its currency symbol and its store price
			Set(Get<UILocale>(panels[1], "price"), "Token", "OfferPanel_Price");
			Get<Transform>(bank, "contentContainer").gameObject.AddComponent<VerticalLayoutGroup>();
			Set(bank, "moneyPrefab", BankPrefab<BucksBankPlate>("BucksBankPlate"));
			Set(bank, "resourcePrefab", BankPrefab<GearsBankPlate>("GearsBankPlate"));
			Get<Toggle>(bank, "BucksToggle").onValueChanged.AddListener(bank.BucksToggleListener);
			Get<Toggle>(bank, "GearsToggle").onValueChanged.AddListener(bank.GearsToggleListener);
			Get<Toggle>(bank, "CreditsToggle").onValueChanged.AddListener(bank.CreditsToggleListener);
			Deep(bank, 3);

			var mini = Object.FindObjectOfType<MiniBank>();
			Set(mini, "bankPlates", new List<MiniBankPlate> { BankPart<MiniBankPlate>(mini, "MiniBankPlate"), BankPart<MiniBankPlate>(mini, "MiniBankPlate") });
			Set(mini, "gearsPlaces", new List<GearsMiniPlate> { BankPart<GearsMiniPlate>(mini, "GearsMiniPlate"), BankPart<GearsMiniPlate>(mini, "GearsMiniPlate") });
			Deep(mini, 3);

			// the toast the bank shows when it is opened for a missing price
			BankPart<NotificationController>(root.GetComponent<Canvas>(), "Notification");
			// the purchase preloader over the whole UI
			BankPart<PaymentScreen>(root.GetComponent<Canvas>(), "PaymentScreen");
			Deep(Object.FindObjectOfType<OfferWindow>(), 3);
			Set(Get<UILocale>(Get<OfferPanel>(Object.FindObjectOfType<OfferWindow>(), "offerPanel"), "price"), "Token", "OfferPanel_Price");
			// the boss window's video offer
			var boss = Object.FindObjectOfType<LeftBossWindow>();
			Set(Get<BossWindowItem>(boss, "gradeItem"), "_type", BossItemType.Grade);
			Set(Get<BossWindowItem>(boss, "videoItem"), "_type", BossItemType.Video);
			Deep(boss, 2);
			foreach (var item in new[] { "gradeItem", "videoItem" })
				Set(Get<BossWindowItem>(boss, item), "_sourceIcons", new[] { "action", "grade", "video", "social" }.Select(n => Resources.Load<Sprite>("boss_" + n)).ToArray());

			// the offer's HUD timer and its left button, which sits in the timer object that the timer hides while no offer runs
			var offerTimer = Deep(BankPart<OfferTimer>(root.GetComponent<Canvas>(), "OfferTimer"), 3);
			var offerButton = Get<OfferLeftButton>(offerTimer, "button");
			offerButton.transform.SetParent(Get<GameObject>(offerTimer, "timerObject").transform, false);
			offerButton.gameObject.AddComponent<Button>().onClick.AddListener(offerTimer.ShowOfferWindowByTouch);

			// each scratch card: the images its scratch controller fades, one a stage
			var daily = Object.FindObjectOfType<DailyBonusWindow>();
			Deep(daily, 3);
			foreach (var card in new[] { "firstCard", "lastCard", "mainCard", "leftCard", "rightCard" })
			{
				var scratch = Get<DailyBonusCard>(daily, card).ScratchController;
				for (int i = 0; i < 3; i++)
					BankPart<Image>(scratch, "scratch " + i);
				scratch.gameObject.SetActive(false);
				scratch.gameObject.SetActive(true);
			}
		}

		static T BankPanel<T>(Component owner, BankPromoBlockType type) where T : BasePromoBankPanel
		{
			var panel = BankPart<T>(owner, type + "Panel");
			panel.type = type;
			return panel;
		}

		static T BankPart<T>(Component owner, string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			return go.AddComponent<T>();
		}

		// a plate prefab: an asset out of the scene, so inactive until the window instantiates it
		static GameObject BankPrefab<T>(string name) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			Deep(go.AddComponent<T>(), 3);
			return go;
		}

	}
}
