/*
 * Tests windows, camera paths, settings, sounds, locale texts, badges, pushes, the rate question
 * and quality choice against a booted game run. Boot skips the tutorial and closes every window
 * GetOpenWindow reports, so each test starts on the main screen. The helpers find components
 * through Resources.FindObjectsOfTypeAll, which also returns inactive objects, so closed windows
 * can still be found and their state asserted. Private fields are read and written by name through
 * Host.Scenes.Get and Set. Several tests call run.Restart to check that a setting or answer was
 * saved and reloaded.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Controlls;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.Game.Sounds;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.Bank;
using Assets.Scripts.UI.Components.LanguageToggle;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using GameAnalyticsSDK;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Host.Scenes;

namespace Game.Tests
{
	public class WindowTests
	{
		static WindowManager Windows { get { return WindowManager.Instance; } }
		/// <summary>
		/// Takes the first match, so a test that needs a particular window must have only one
		/// instance of it.
		/// </summary>
		static T Window<T>() where T : BaseWindow { return All<T>().First(); }
		static T[] All<T>() where T : Object { return Resources.FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }
		static string Text(UILocale locale) { return locale.GetComponent<Text>().text; }
		/// <summary>
		/// The bottom-panel tab for a view path; objects with no parent are skipped.
		/// </summary>
		static Assets.Scripts.UI.BottomPanel.AnimatorItem Tab(ViewPathType type) { return All<Assets.Scripts.UI.BottomPanel.AnimatorItem>().First(i => i.Type == type && i.transform.parent != null); }

		static GameRun Boot()
		{
			var run = new GameRun();
			run.SkipTutorial();
			// the daily bonus and other boot windows
			run.Frames(20);
			// Boot windows such as the daily bonus may chain, so the loop closes whatever is open
			// until none is left, waiting 20 frames after each close.
			while (Windows.GetOpenWindow() != null)
			{
				Windows.Close(Windows.GetOpenWindow().WindowId);
				run.Frames(20);
			}
			return run;
		}

		[Fact]
		public void ModalWindowsStackAndTheMessageBoxCallsItsCallbackOnce()
		{
			using (var run = Boot())
			{
				int ok = 0, close = 0;
				// The counters record how often each callback runs, since the box must call each
				// one only once.
				WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData { headerKey = "PUSH_GET_BUTTON", bodyKey = "PUSH_UNACTIVE_SUBTITLE", OnOKClick = () => ok++, OnCloseClick = () => close++ });
				run.Frames(20);
				var box = Window<MessageBox>();
				Assert.True(box.IsOpen());
				Assert.True(Windows.IsOpenUnmodalWindow(WindowId.BottomPanel));
				// The keys resolve to the English texts, the locale in effect after boot.
				Assert.Equal("Get", Text(Get<UILocale>(box, "header")));
				Assert.Equal("Come back for a reward", Text(Get<UILocale>(box, "body")));

				// a second modal hides the box, which comes back when it closes
				WindowManager.Open(WindowId.CongratulationWindow, new CongratulationWindowData { Type = CongratulationWindowType.HiredUnit, parameters = new object[] { "PUSH_GET_BUTTON" } });
				run.Frames(20);
				var congratulation = Window<CongratulationWindow>();
				Assert.Equal(WindowId.CongratulationWindow, Windows.GetOpenWindow().WindowId);
				// Opening a second modal hides the box without closing it, and closing the second
				// shows the box again.
				Assert.False(box.IsOpen());
				Assert.Equal("A new worker joined your garage!", Text(Get<UILocale>(congratulation, "description")));
				Assert.True(Get<GameObject>(congratulation, "hiredLabel").activeSelf);
				Windows.Close(WindowId.CongratulationWindow);
				run.Frames(20);
				Assert.True(box.IsOpen());
				Assert.Equal(WindowId.MessageBox, Windows.GetOpenWindow().WindowId);

				box.OnOKClick();
				run.Frames(20);
				Assert.False(box.IsOpen());
				// Compared as strings so a failure names the window that is still open.
				Assert.Equal("", Windows.GetOpenWindow() == null ? "" : Windows.GetOpenWindow().WindowId.ToString());
				Assert.Equal(1, ok);
				// The OK click also runs OnCloseClick, once.
				Assert.Equal(1, close);

				// unmodal HUD windows stay beside; the bottom panel hides under the managers window (WindowManagerConfig)
				Assert.True(Windows.IsOpenUnmodalWindow(WindowId.BottomPanel));
				WindowManager.Open(WindowId.Managers);
				run.Frames(20);
				Assert.False(Window<BottomPanelWindow>().IsOpen());
				// the back key closes it and the panel comes back
				GameController.BackButtonController.CheckState();
				run.Frames(20);
				Assert.False(Window<ManagersWindow>().IsOpen());
				Assert.True(Window<BottomPanelWindow>().IsOpen());
			}
		}

		[Fact]
		public void TheCameraMovesAlongTheViewPathAndTheHudFollows()
		{
			using (var run = Boot())
			{
				var views = GameController.ViewPathController;
				Assert.Equal(ViewPathType.ToPlayer, views.GetCurrentViewPathType());
				Assert.True(Window<TapButtonWindow>().IsOpen());
				var order = views.OrderedPathTypes;
				// The path after ToPlayer in the ordered list; Swipe(false) moves one step that
				// way.
				var next = order[order.IndexOf(ViewPathType.ToPlayer) + 1];

				views.Swipe(false);
				Assert.True(run.Until(() => !views.IsMoving && views.GetCurrentViewPathType() == next, 200, 0.2f));
				// When the move ends the camera sits exactly on the target path's transform.
				Assert.Equal(Camera.main.transform.position, views.GetViewPathByType(next).transform.position);
				Assert.False(Window<TapButtonWindow>().IsOpen());
				Assert.False(Window<QuestPanelWindow>().IsOpen());
				// The ambience lerp sound is at 0.4 away from the player view and back at 1 on it.
				Assert.Equal(0.4f, All<Assets.Scripts.Game.Sounds.SoundCameraLerp>().Single().GetComponent<AudioSource>().volume, 2);

				// a bottom-panel tab back to the player
				Tab(ViewPathType.ToPlayer).OnClick();
				Assert.True(run.Until(() => !views.IsMoving && views.GetCurrentViewPathType() == ViewPathType.ToPlayer, 200, 0.2f));
				Assert.Equal(views.GetViewPathByType(ViewPathType.ToPlayer).transform.position, Camera.main.transform.position);
				run.Frames(10);
				Assert.True(Window<TapButtonWindow>().IsOpen());
				// the main screen's HUD is back: the quest map and the boss panels
				Assert.True(Window<QuestPanelWindow>().IsOpen());
				Assert.True(Windows.IsOpenUnmodalWindow(WindowId.RightBossWindow));
				Assert.True(Windows.IsOpenUnmodalWindow(WindowId.LeftBossWindow));
				Assert.Equal(1f, All<Assets.Scripts.Game.Sounds.SoundCameraLerp>().Single().GetComponent<AudioSource>().volume, 2);

				// the car view's HUD opens beside the others when the camera arrives there
				views.Swipe(true);
				Assert.True(run.Until(() => !views.IsMoving && views.GetCurrentViewPathType() == ViewPathType.ToCrafting2, 200, 0.2f));
				run.Frames(10);
				Assert.True(Windows.IsOpenUnmodalWindow(WindowId.CarCraftBottomHUD));
				Assert.False(Window<TapButtonWindow>().IsOpen());

				// the moves to and from the collection take no time: the workers' view still has its ambience after a visit
				Tab(ViewPathType.CollectionPlace).OnClick();
				Assert.True(run.Until(() => !views.IsMoving && views.GetCurrentViewPathType() == ViewPathType.CollectionPlace, 200, 0.2f));
				Tab(ViewPathType.ToUnit).OnClick();
				Assert.True(run.Until(() => !views.IsMoving && views.GetCurrentViewPathType() == ViewPathType.ToUnit, 200, 0.2f));
				run.Frames(5);
				Assert.Equal(0.4f, All<Assets.Scripts.Game.Sounds.SoundCameraLerp>().Single().GetComponent<AudioSource>().volume, 2);
			}
		}

		[Fact]
		public void SettingsSwitchTheLanguageMusicAndSoundAndKeepThem()
		{
			using (var run = Boot())
			{
				// the main screen's left panel: its settings button
				Object.FindObjectOfType<Assets.Scripts.UI.Components.LeftButtons.LeftButton>().GetComponent<Button>().onClick.Invoke();
				run.Frames(20);
				var settings = Window<SettingsWindow>();
				Assert.True(settings.IsOpen());
				Assert.Contains(GameAnalytics.Events, e => e.Contains("ShowSettings"));
				Assert.Equal("Version " + Application.version, Text(Get<UILocale>(settings, "buildLabel")));
				// The ToPlayer tab's label shows that a language switch relabels texts that are
				// already on screen.
				var tap = Get<UILocale>(All<Assets.Scripts.UI.BottomPanel.AnimatorItem>().First(i => i.Type == ViewPathType.ToPlayer && i.transform.parent != null), "textLocale");
				Assert.Equal("Workshop", Text(tap));

				var toggles = Get<System.Collections.Generic.List<LanguageToggle>>(Get<ToggleContainer>(settings, "toggleContainer"), "toggles");
				Assert.True(toggles.Single(t => t.Language == "en").IsOn);
				// English is turned off before Russian is turned on.
				toggles.Single(t => t.Language == "en").IsOn = false;
				toggles.Single(t => t.Language == "ru").IsOn = true;
				Assert.Equal("ru", Locale.Instance.GetCurrentLocale());
				Assert.Equal("Мастерская", Text(tap));
				Assert.Contains(GameAnalytics.Events, e => e.Contains("SwithLanguage") && e.Contains("ru"));

				// Turning off the music and sound toggles sets the saved mute flags and also mutes
				// the live AudioSources right away.
				Get<Toggle>(Get<SoundComponent>(settings, "musiComponent"), "toggle").isOn = false;
				Get<Toggle>(Get<SoundComponent>(settings, "soundComponent"), "toggle").isOn = false;
				Assert.True(GameController.UserData.soundData.MusicMute);
				Assert.True(GameController.UserData.soundData.SoundMute);
				Assert.True(Object.FindObjectOfType<SoundSource>().GetComponent<AudioSource>().mute);
				Assert.True(Get<AudioSource>(All<SoundBehaviour>().Single(), "source").mute);
				run.Frames(10);

				// After a restart, the language and both mute flags come back from the saved data.
				run.Restart();
				Assert.Equal("ru", Locale.Instance.GetCurrentLocale());
				Assert.True(GameController.UserData.soundData.MusicMute);
				Assert.True(GameController.UserData.soundData.SoundMute);
			}
		}

		[Fact]
		public void SoundEventsPlayThroughTheMapperAndAPressPlaysTheClick()
		{
			using (var run = Boot())
			{
				// SoundSource plays interface sounds; the "GameSounds" source is separate and
				// carries game events such as hiring and buying.
				var audio = Object.FindObjectOfType<SoundSource>().GetComponent<AudioSource>();
				var game = GameObject.Find("GameSounds").GetComponent<AudioSource>();
				WindowManager.Open(WindowId.Settings);
				run.Frames(5);
				// Opening a window plays popupShow on the interface source.
				Assert.Equal("popupShow", audio.clip.name);
				SoundsController.instance.PlaySound(SoundEvent.clickMainButton);
				Assert.Equal("buttonClick", audio.clip.name);
				// The delayed popupHide has not played after five short frames; ten more frames at
				// a 0.2 step pass its one-second delay.
				SoundsController.instance.PlaySound(SoundEvent.popupHide, 1f);
				run.Frames(5);
				Assert.Equal("buttonClick", audio.clip.name);
				run.Frames(10, 0.2f);
				Assert.Equal("popupHide", audio.clip.name);

				// a press on the music switch turns it off silently while it blocks the button sound, then back on with the click
				var music = Get<Toggle>(Get<SoundComponent>(Window<SettingsWindow>(), "musiComponent"), "toggle");
				// With BlockButtonSound on the toggle, selecting it mutes the music but plays no
				// click, so the clip stays popupHide.
				var block = music.gameObject.AddComponent<BlockButtonSound>();
				UnityEngine.EventSystems.EventSystem.current.Select(music.gameObject);
				run.Frames(3);
				Assert.True(GameController.UserData.soundData.MusicMute);
				Assert.Equal("popupHide", audio.clip.name);
				Object.DestroyImmediate(block);
				// Once the blocker is removed the same selection unmutes the music and plays
				// buttonClick.
				UnityEngine.EventSystems.EventSystem.current.Select(music.gameObject);
				run.Frames(3);
				Assert.False(GameController.UserData.soundData.MusicMute);
				Assert.Equal("buttonClick", audio.clip.name);
				Windows.Close(WindowId.Settings);
				run.Frames(20);

				// a hire and a purchase play their own events
				GameController.InputController.TutorialSceneClickSimulate(GameObject.Find("UnitWorkplace 0").GetComponent<Collider>());
				Assert.True(run.Until(() => Windows.GetOpenWindow() is UnitStoreWindow, 50));
				run.Frames(3);
				var grid = Get<RectTransform>(Windows.GetOpenWindow(), "Grid");
				Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<UnitPreviewPanel>()).First(p => p != null && p.UnitId == 1).TapOnHireButton();
				Assert.Equal("hireUnit", game.clip.name);
				Object.FindObjectsOfType<TopCounter>().First(c => Get<TypeResources>(c, "type") == TypeResources.Details).OnAddButtonClick();
				Assert.True(run.Until(() => Window<BankWindow>().IsOpen(), 50));
				var content = Get<Transform>(Window<BankWindow>(), "contentContainer");
				// Buys from the first active gears plate in the details bank, which plays "buy" on
				// the game source.
				Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<GearsBankPlate>()).First(p => p != null && p.gameObject.activeSelf).BuyButtonListener();
				Assert.Equal("buy", game.clip.name);
			}
		}

		[Fact]
		public void LocaleFillsTextsFallsBackAndFormatsPrices()
		{
			using (var run = Boot())
			{
				var go = new GameObject("Price");
				go.AddComponent<Text>();
				var price = go.AddComponent<UIPriceLocale>();
				// GlobalFormat with the short format, still on here, turns 1500000 into "1.5 M";
				// with UseShortFormat off it becomes "1 500 000" with space separators.
				Set(price, "GlobalFormat", true);
				Set(price, "defaultToken", "BADGE_VALUE");
				run.Frames(2);
				price.SetParams(1500000);
				Assert.Equal("1.5 M", price.CachedText.text);
				Set(price, "UseShortFormat", false);
				price.SetParams(1500000);
				Assert.Equal("1 500 000", price.CachedText.text);
				// A zero price shows the FREE_LABEL text instead of a number.
				price.SetParams(0);
				Assert.Equal(Locale.Instance.GetLocale("FREE_LABEL"), price.CachedText.text);

				var label = new GameObject("Label");
				label.AddComponent<Text>();
				var locale = label.AddComponent<UILocale>();
				locale.SetNewToken("PUSH_CRAFT_CAR_SUBTITLE");
				// The parameters fill the token's placeholders in order: tier 2, count 3.
				locale.SetParams(2, 3);
				Assert.Equal("Your cars of tier 2 are ready: 3", locale.CachedText.text);
				var mesh = new GameObject("Mesh");
				var tmp = mesh.AddComponent<TMPro.TextMeshProUGUI>();
				mesh.AddComponent<TextMeshLocale>().SetNewToken("PUSH_GET_BUTTON");
				Assert.Equal("Get", tmp.text);
				// Switching the locale updates the Text and the TextMeshPro labels that are
				// already set, with no new SetNewToken call.
				Locale.Instance.SetLocale("ru");
				Assert.Equal("Ваши машины уровня 2 готовы: 3", locale.CachedText.text);
				Assert.Equal("Забрать", tmp.text);
				// an unknown language is refused, a missing key shows itself
				Locale.Instance.SetLocale("xx");
				Assert.Equal("ru", Locale.Instance.GetCurrentLocale());
				Assert.Equal("NO_SUCH_KEY", Locale.Instance.GetLocale("NO_SUCH_KEY"));
			}
		}

		[Fact]
		public void BadgesShowTheValueAndState()
		{
			using (var run = Boot())
			{
				// The units badge is found by its private key field, skipping objects with no
				// parent.
				var badge = All<UINotification>().First(n => Get<string>(n, "key") == "units" && n.transform.parent != null);
				// A positive value shows the count badge and plays the sticker sound.
				GameController.UiNotificationManager.SetNotificationValue("units", 3);
				Assert.True(Get<GameObject>(badge, "countNotification").activeSelf);
				Assert.Equal("3", Get<UILocale>(badge, "notificationValue").CachedText.text);
				Assert.Equal("sticker", Object.FindObjectOfType<SoundSource>().GetComponent<AudioSource>().clip.name);
				// The toggle shows the exclamation mark in place of the count; a value of 0 hides
				// the count.
				GameController.UiNotificationManager.SetNotificationToggle("units", true);
				Assert.True(Get<GameObject>(badge, "exlamationNotification").activeSelf);
				Assert.False(Get<GameObject>(badge, "countNotification").activeSelf);
				GameController.UiNotificationManager.SetNotificationToggle("units", false);
				GameController.UiNotificationManager.SetNotificationValue("units", 0);
				Assert.False(Get<GameObject>(badge, "countNotification").activeSelf);
			}
		}

		[Fact]
		public void PushesAreScheduledOnFocusLossAndClearedOnFocus()
		{
			using (var run = Boot())
			{
				// The stub's list is cleared so only pushes scheduled by this focus loss are
				// counted.
				EtceteraAndroid.ScheduledNotifications.Clear();
				EngineHost.Focus(false);
				// The inactivity pushes are matched by their English subtitle and sorted by delay.
				var inactive = EtceteraAndroid.ScheduledNotifications.Where(n => n.subtitle == "Come back for a reward").Select(n => n.secondsFromNow).OrderBy(s => s).ToList();
				Assert.Equal(2, inactive.Count);
				// The first comes within two days and the second about two days after it, within
				// an hour either way.
				Assert.InRange(inactive[0], 1, 2 * 86400);
				Assert.InRange(inactive[1] - inactive[0], 2 * 86400 - 3600, 2 * 86400 + 3600);
				Assert.Contains(EtceteraAndroid.ScheduledNotifications, n => n.subtitle == "The garage is waiting for you");
				// The saved list of scheduled pushes matches the platform list one for one.
				Assert.Equal(EtceteraAndroid.ScheduledNotifications.Count, GameController.UserData.notifications.scheduledNotifications.Count);

				// opened from the inactivity push: a reward message, the reward given once on its button
				EtceteraAndroid.LaunchNotificationData = "{\"type\":3}";
				EngineHost.Focus(true);
				// Regaining focus cancels every scheduled push.
				Assert.Empty(EtceteraAndroid.ScheduledNotifications);
				run.Frames(20);
				var money = GameController.ResourceController.GetResource(Assets.Scripts.Game.UserResources.TypeResources.Money);
				var box = Window<MessageBox>();
				Assert.True(box.IsOpen());
				Assert.Equal("MessageBox_Header_NotificationRewardUnactive", Get<MessageBoxWindowData>(box, "messageBoxData").headerKey);
				box.OnOKClick();
				run.Frames(20);
				// The reward of 200 money is paid only when OK is pressed on the message.
				Assert.Equal(money + 200, GameController.ResourceController.GetResource(Assets.Scripts.Game.UserResources.TypeResources.Money));
			}
		}

		[Fact]
		public void RateQuestionShowsAfterProgressAndRemembersTheAnswer()
		{
			using (var run = Boot())
			{
				var rate = GameController.RateController;
				var window = Window<RateQuestionWindow>();
				rate.ShowRate();
				run.Frames(10);
				// ShowRate needs both a new car in the collection and a grade up before the
				// question appears.
				Assert.False(window.IsOpen());   // no car yet, no grade
				GameController.UserData.collections.AddCar(GameController.UserData.collections.carCollection.Count + 1);
				rate.ShowRate();
				run.Frames(10);
				Assert.False(window.IsOpen());
				GameController.Player.GradeUp(true);
				rate.ShowRate();
				run.Frames(10);
				Assert.True(window.IsOpen());

				window.CancelButtonListener();
				run.Frames(10);
				Assert.False(window.IsOpen());
				// After the cancel and a restart, notFirstRate is still set, so the answer was
				// saved.
				run.Restart();
				var data = GameController.UserData.rateData;
				Assert.True(data.notFirstRate);
				GameController.RateController.ShowRate();
				run.Frames(10);
				Assert.False(Window<RateQuestionWindow>().IsOpen());   // later: not before the interval
				// Putting nextRateTime in the past ends the wait, but the question still needs a
				// higher garage level than before.
				data.nextRateTime = GameController.CurrentUnixTime - 1;
				GameController.RateController.ShowRate();
				run.Frames(10);
				Assert.False(Window<RateQuestionWindow>().IsOpen());   // nor on the same garage level
				GameController.UserData.locationData.gradeLevel++;
				GameController.RateController.ShowRate();
				run.Frames(10);
				Assert.True(Window<RateQuestionWindow>().IsOpen());
				// After the rate button sets isRateApp, ShowRate no longer opens the window.
				Window<RateQuestionWindow>().RateButtonListener();
				run.Frames(10);
				Assert.True(data.isRateApp);
				GameController.RateController.ShowRate();
				run.Frames(10);
				Assert.False(Window<RateQuestionWindow>().IsOpen());
			}
		}

		[Fact]
		public void QualityIsPickedFromTheFrameRateAndKept()
		{
			using (var run = Boot())
			{
				// 200 frames at a 0.05 step count as a low frame rate, which picks LOW rendering.
				run.Frames(200, 0.05f);
				Assert.Equal(RenderType.LOW, PerfomanceController.Instance.RenderType);
				// The choice is stored in PlayerPrefs under "RenderType", and the quality level is
				// named LOW.
				Assert.Equal((int)RenderType.LOW, PlayerPrefs.GetInt("RenderType"));
				Assert.Equal("LOW", QualitySettings.names[QualitySettings.GetQualityLevel()]);
				// After a restart the stored choice is used again.
				run.Restart();
				Assert.Equal(RenderType.LOW, PerfomanceController.Instance.RenderType);
				Assert.Equal("LOW", QualitySettings.names[QualitySettings.GetQualityLevel()]);
			}
		}
	}
}
