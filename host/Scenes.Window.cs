// The core window part of the scenes: the garage ambience that follows the camera's view; in the UI scene the
// settings window's language toggles and switches, bound to their handlers as the inspector binds them, the
// build label and badge texts, the UI sound source that plays the sound events of the windows and the game
// sound source that plays the rest.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Sounds;
using Assets.Scripts.Game.UI;
using Assets.Scripts.UI.BottomPanel;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.LanguageToggle;
using Assets.Scripts.UI.BubbleManager;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Scenes
	{
		static partial void WindowParts(string scene, GameObject root)
		{
			if (scene == "MainScene")
			{
				// the views stand apart along the garage, as the scene places them
				foreach (var view in Object.FindObjectsOfType<ViewPath>())
					view.transform.position = new Vector3(10f * (int)Get<ViewPathType>(view, "type"), 5f, -10f);

				// the garage ambience: its volume follows the camera's view
				var ambience = Child(root, "Ambience");
				var lerp = ambience.AddComponent<SoundCameraLerp>();
				Set(lerp, "source", ambience.AddComponent<AudioSource>());
				Set(lerp, "path", new List<ViewPathType> { ViewPathType.ToCrafting2, ViewPathType.ToPlayer, ViewPathType.ToUnit, ViewPathType.Shop1 });
				Set(lerp, "volume", new List<float> { 0.6f, 1f, 0.4f, 0.2f });
			}
			if (scene != "UI") return;

			// settings: one toggle per language of LocalizationConfig, the music and sound switches
			var settings = Object.FindObjectOfType<SettingsWindow>();
			if (settings != null)
			{
				var container = Get<ToggleContainer>(settings, "toggleContainer");
				var toggles = new List<LanguageToggle>();
				foreach (var language in GameController.ConfigManager.Localization.languages)
				{
					var item = Child(container.gameObject, "Toggle " + language).AddComponent<LanguageToggle>();
					var toggle = item.gameObject.AddComponent<Toggle>();
					Set(item, "toggle", toggle);
					Set(item, "language", language);
					toggle.onValueChanged.AddListener(on => container.OnChangeToggleValue());
					toggles.Add(item);
				}
				Set(container, "toggles", toggles);
				Set(Get<UILocale>(settings, "buildLabel"), "Token", "SETTINGS_BUILD_LABEL");
				foreach (var name in new[] { "musiComponent", "soundComponent" })
				{
					var sound = Get<SoundComponent>(settings, name);
					Get<Toggle>(sound, "toggle").onValueChanged.AddListener(sound.ChangeToggleValue);
				}
			}

			// the count badge of the bottom panel items
			var badge = Resources.Load<AnimatorItem>("BottomPanelItem").GetComponent<UINotification>();
			if (badge != null)
				Set(Get<UILocale>(badge, "notificationValue"), "Token", "BADGE_VALUE");

			// the HUD windows of the views: they open and close themselves with the camera, beside the other windows
			foreach (var hud in new BaseWindow[] { Object.FindObjectOfType<CarCraftBottomHUD>(), Object.FindObjectOfType<CarCraftRightHUD>(), Object.FindObjectOfType<RightBossWindow>(), Object.FindObjectOfType<LeftBossWindow>(), Object.FindObjectOfType<ManagerBubble1>() })
				Set(hud, "typeWindow", TypeWindow.Unmodal);

			// the UI sound source: the window and button events, a tap mapped to the button click
			var sounds = Child(root, "UISounds");
			var source = sounds.AddComponent<SoundSource>();
			var events = new List<SoundEvent> { SoundEvent.buttonClick, SoundEvent.unactiveClick, SoundEvent.popupShow, SoundEvent.popupHide, SoundEvent.sticker };
			Set(source, "events", events);
			Set(source, "clips", events.Select(e => Resources.Load<AudioClip>(e.ToString())).ToList());
			Set(source, "source", sounds.AddComponent<AudioSource>());
			var mapper = Child(sounds, "TapMapper").AddComponent<SoundMapper>();
			Set(mapper, "baseEvent", SoundEvent.clickMainButton);
			Set(mapper, "mappedEvents", new List<SoundEvent> { SoundEvent.buttonClick });
			Set(source, "mappers", new List<SoundMapper> { mapper });

			// the game sound source: every other event that the game plays (the craft places' three states of each detail type)
			var gameSounds = Child(root, "GameSounds");
			var gameEvents = new List<SoundEvent> { SoundEvent.startChime, SoundEvent.ambient, SoundEvent.clickCraft, SoundEvent.startCraft, SoundEvent.upgrade, SoundEvent.buy,
				SoundEvent.applyCustom, SoundEvent.applyColor, SoundEvent.finishCustomize, SoundEvent.moveToStorage, SoundEvent.hireManager, SoundEvent.hireUnit,
				SoundEvent.collectionReward, SoundEvent.questComplete, SoundEvent.questFail, SoundEvent.emmiterMainButton, SoundEvent.locationUpgrade, SoundEvent.sellDetail,
				SoundEvent.sellCar, SoundEvent.timer, SoundEvent.platformHide, SoundEvent.platformShow, SoundEvent.platformRotate, SoundEvent.carCraftProgress, SoundEvent.carCraftFinish };
			foreach (var idle in new[] { SoundEvent.bodyCraftIdle, SoundEvent.chassiCraftIdle, SoundEvent.engineCraftIdle })
				gameEvents.AddRange(new[] { idle, idle + 1, idle + 2 });
			var game = gameSounds.AddComponent<SoundSource>();
			Set(game, "events", gameEvents);
			Set(game, "clips", gameEvents.Select(e => Resources.Load<AudioClip>(e.ToString())).ToList());
			Set(game, "source", gameSounds.AddComponent<AudioSource>());
		}
	}
}
