// The network and social part of the UI scene: the Facebook button of the right boss panel, the settings
// window, the share components, the account sync windows' panels and the connection and update lock, wired as
// their prefabs and the scene's inspector bindings would be. The server itself is named by the config
// (GeneralConfig devServer/prodServer, checkConnectionUrl): the game server stand-in, stubs/GameServer, answers there.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.BossWindow;
using Assets.Scripts.UI.Components.LeftButtons;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UI.Components.SyncProfile;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Scenes
	{
		// a Resources folder the game reads from the boot scene on, when set: the network tests give a copy whose
		// GeneralConfig names the server stand-in's loopback port (GameRun.Boot sets the shipped folder first)
		public static string NetworkResourcesRoot;

		static partial void NetworkParts(string scene, GameObject root)
		{
			if (scene == "Loading" && NetworkResourcesRoot != null) EngineHost.ResourcesRoot = NetworkResourcesRoot;
			if (scene != "UI") return;

			// the right boss panel's items: the action and the Facebook login
			var boss = Object.FindObjectOfType<RightBossWindow>();
			Wire(boss, "socialItem", "actionItem");
			var social = Get<BossWindowItem>(boss, "socialItem");
			Set(social, "_type", BossItemType.Social);
			Wire(social, "socialResource");
			Set(Get<BossWindowItem>(boss, "actionItem"), "_type", BossItemType.Action);
			foreach (var item in new[] { "socialItem", "actionItem" })
				Set(Get<BossWindowItem>(boss, item), "_sourceIcons", new[] { "social", "grade", "action", "video" }.Select(n => Resources.Load<Sprite>("boss_" + n)).ToArray());

			// the settings window (its FB button logs in and out)
			var settings = new GameObject("SettingsWindow");
			settings.transform.SetParent(root.transform, false);
			var settingsWindow = settings.AddComponent<SettingsWindow>();
			Set(settingsWindow, "windowId", WindowId.Settings);
			Wire(settingsWindow, "toggleContainer", "musiComponent", "soundComponent", "loginPriceLabel");
			Set(Get<SoundComponent>(settingsWindow, "musiComponent"), "type", SoundType.Music);
			Set(Get<SoundComponent>(settingsWindow, "soundComponent"), "type", SoundType.Sound);

			// the main screen's left panel: its default button, Settings, opens the settings window
			var rotation = Child(Object.FindObjectOfType<MainLeftButtonWindow>().gameObject, "RotationButtons").AddComponent<RotationButtonsController>();
			var settingsButton = Child(rotation.gameObject, "SettingsButton").AddComponent<LeftButton>();
			Set(settingsButton, "type", ButtonTypes.Settings);
			Set(rotation, "buttonList", new List<LeftButton> { settingsButton });
			settingsButton.gameObject.AddComponent<Button>().onClick.AddListener(() => WindowManager.Open(WindowId.Settings));

			// the share components of the congratulation window and the car craft HUD: post 1 of SocialConfig
			foreach (var owner in new Component[] { Object.FindObjectOfType<CongratulationWindow>(), Object.FindObjectOfType<CarCraftBottomHUD>() })
			{
				Wire(owner, "shareComponent");
				Set(Get<ShareComponent>(owner, "shareComponent"), "postId", 1);
			}

			// the lock over the game (no connection, or an update required): its content, off screen until the game locks,
			// holds the message and the button, whose click is the dialog's ButtonListener
			var lockDialog = Deep(Child(root, "LockDialog").AddComponent<LockDialog>(), 1);
			var content = Get<GameObject>(lockDialog, "content");
			Get<UILocale>(lockDialog, "messageLabel").transform.SetParent(content.transform, false);
			var lockButton = Child(content, "Button").AddComponent<Button>();
			Get<UILocale>(lockDialog, "buttonLabel").transform.SetParent(lockButton.transform, false);
			lockButton.onClick.AddListener(lockDialog.ButtonListener);
			content.SetActive(false);

			// the account panels of the sync and confirm windows, with their resource drawers
			var sync = Object.FindObjectOfType<SyncAccountWindow>();
			var confirm = Object.FindObjectOfType<ConfirmAccount>();
			Wire(sync, "_localInfo", "_cloudInfo");
			Wire(confirm, "_info");
			foreach (var info in new[] { Get<ProfileInfo>(sync, "_localInfo"), Get<ProfileInfo>(sync, "_cloudInfo"), Get<ProfileInfo>(confirm, "_info") })
				Wire(info, "creditsDrawer", "detailsDrawer", "moneyDrawer");
		}
	}
}
