// The start, the player's part: the main tap button, the player window, the top counters, the power-up buttons,
// the garage level window's parts and the lock balloon, as the UI scene and its prefabs hold them.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.PowerUps;
using Assets.Scripts.Game.UI.Emitter;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.BottomPanel;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Scenes
	{
		static partial void PlayerParts(string scene, GameObject root)
		{
			if (scene == "Loading")
			{
				// the "+N" labels the main button and the units emit
				PlayerRebuild(root.GetComponent<GameController>(), "emitterController", false);
				Set(Get<UiEmitterController>(root.GetComponent<GameController>(), "emitterController"), "detailPrefab", PlayerPrefab<Text>("DetailEmit").gameObject);
				// the camera's views in the bottom panel's order (the garage level reload moves the camera back to its view)
				var views = Get<ViewPathController>(root.GetComponent<GameController>(), "viewPathController");
				if (Get<List<ViewPathType>>(views, "orderedPathTypes") == null)
					Set(views, "orderedPathTypes", new List<ViewPathType> { ViewPathType.ToCrafting2, ViewPathType.ToPlayer, ViewPathType.ToUnit, ViewPathType.Shop1, ViewPathType.CollectionPlace });
			}
			if (scene != "UI") return;
			Set(GameController.EmitterController, "uiCanvas", root.transform);

			// the bottom panel: one item per camera view; the start view's item opens its HUD windows (the tap window)
			if (root.GetComponentInChildren<BottomPanelController>(true) == null)
			{
				var panel = Child(root.GetComponentInChildren<BottomPanelWindow>(true).gameObject, "BottomPanelController").AddComponent<BottomPanelController>();
				var item = PlayerPrefab<AnimatorItem>("BottomPanelItem");
				if (item.GetComponent<UINotification>() == null)
					PlayerWhole(item.gameObject.AddComponent<UINotification>(), true);
				Set(panel, "itemPrefab", item.gameObject);
			}

			// the main button sits in the tap button window
			var tapWindow = root.GetComponentInChildren<TapButtonWindow>(true);
			Set(tapWindow, "typeWindow", TypeWindow.Unmodal);   // a HUD window: it stays under the windows that open over it
			PlayerWhole(Child(tapWindow.gameObject, "MainButton").AddComponent<TapnHoldButton>(), false);

			// the player window with its two grade rows
			var window = PlayerWhole(Child(root, "PlayerWindow").AddComponent<PlayerWindow>(), false);
			Set(window, "windowId", WindowId.PlayerWindow);

			// the top panel: one counter per resource (the fuel's is its restore counter, below), its "+" opens the bank
			var top = Child(root, "TopPanel");
			foreach (var type in new[] { TypeResources.Money, TypeResources.Credits, TypeResources.Details })
			{
				var counter = Child(top, "TopCounter " + type).AddComponent<TopCounter>();
				Set(counter, "type", type);
				Set(Get<UILocale>(counter, "counterLabel"), "Token", "TOP_COUNTER_VALUE");
			}

			// one HUD button per power-up, with its small description (grade up)
			var powerUps = Child(root, "PowerUps");
			foreach (PowerUpType type in Enum.GetValues(typeof(PowerUpType)))
			{
				var controller = Child(powerUps, "PowerUp " + type).AddComponent<PowerUpUIController>();
				Set(controller, "type", type);
				Set(controller, "readyToken", "POWERUP_READY");
				Set(controller, "timeToActiveToken", "POWERUP_TIME_TO_ACTIVE");
				Set(controller, "cooldownToken", "POWERUP_WORKING");
				controller.gameObject.AddComponent<Button>().onClick.AddListener(controller.OnClick);
				var description = Child(powerUps, "PowerUpDescription " + type).AddComponent<PowerUpUIDescriptionSmall>();
				Get<Button>(description, "gradeUpButton").onClick.AddListener(description.OnGradeUpClick);
				Object.DestroyImmediate(Get<PowerUpUIDescriptionSmall>(controller, "description").gameObject);
				Set(controller, "description", description);
			}

			// the fuel's restore counter: count of max, time to the next unit, its "+" opens the fuel bank
			var fuel = Child(top, "RestoreCounter Energy").AddComponent<RestoreCounter>();
			Set(fuel, "type", TypeResources.Energy);
			Set(fuel, "NormalToken", "ENERGY_COUNTER_VALUE");
			Set(fuel, "OvercapToken", "ENERGY_COUNTER_VALUE");
			Set(fuel, "timeToken", "ENERGY_COUNTER_TIME");
			Set(fuel, "maxToken", "ENERGY_COUNTER_FULL");
			PlayerWhole(fuel, false);
			Child(fuel.gameObject, "AddButton").AddComponent<Button>().onClick.AddListener(fuel.OnButtonClick);

			// the garage level window: its grade button and the prefab of its rows
			var upgrade = root.GetComponentInChildren<UpgradeLocationWindow>(true);
			PlayerRebuild(upgrade, "GradeButton", false);
			Set(upgrade, "gradeItem", PlayerPrefab<GradeLocationItem>("GradeLocationItem").gameObject);

			// the lock balloon and its rows, one per missing requirement
			var manager = Child(root, "BalloonManager").AddComponent<BalloonManager>();
			Set(manager, "canvas", root.GetComponent<Canvas>());
			Set(manager, "camera", Child(root, "UICamera").AddComponent<Camera>());
			var balloon = PlayerPrefab<Balloon>("Balloon");
			if (balloon.GetComponent<MaxWidthComponent>() == null)
			{
				balloon.gameObject.AddComponent<MaxWidthComponent>();
				Set(balloon, "LockUiDescriptionPrefab", PlayerPrefab<LockUiDescription>("LockUiDescription").gameObject);
				PlayerPrefab<LockUiDescription>("LockUiDescription").gameObject.AddComponent<LayoutElement>();
			}
			Set(manager, "BallonPrefab", balloon.gameObject);
		}


		// a prefab (an asset) built whole, once
		static T PlayerPrefab<T>(string name) where T : Component
		{
			var prefab = Resources.Load<T>(name);
			if (prefab.GetComponent<Text>() == null)
			{
				prefab.gameObject.AddComponent<Text>();
				PlayerWhole(prefab, true);
			}
			return prefab;
		}

		// the stand-in fills a component's empty fields one level deep; a prefab holds its parts whole: each game
		// component among them gets its own parts, and each UILocale its Text
		static T PlayerWhole<T>(T component, bool asset, int depth = 0) where T : Component
		{
			for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var part = field.GetValue(component) as Component;
					if (part == null || part.transform.parent != component.transform) continue;
					if (part is UILocale && part.GetComponent<Text>() == null) part.gameObject.AddComponent<Text>();
					if (depth < 3 && part.GetType().Assembly == typeof(PlayerWindow).Assembly && !(part is UILocale))
						PlayerRebuild(component, field.Name, asset, depth + 1);
				}
			return component;
		}

		// replaces a blank part with one built whole
		static void PlayerRebuild(Component owner, string field, bool asset, int depth = 0)
		{
			var blank = Get<Component>(owner, field);
			var type = blank.GetType();
			var part = asset
				? (Component)Resources.Load(owner.name + "." + field, type)
				: Child(blank.transform.parent.gameObject, blank.name).AddComponent(type);
			part.transform.SetParent(blank.transform.parent, false);
			Set(owner, field, part);
			Object.DestroyImmediate(blank.gameObject);
			PlayerWhole(part, asset, depth);
		}
	}
}
