/*
 * Tests that play the crafting part of the game. They invoke the input controller's private tap
 * delegate through reflection and call UI button listeners directly. Between actions they step a
 * few frames through GameRun, then read resources, craft queues, inventory and private fields
 * through Host.Scenes.Get. Most tests start from a fresh save with the tutorial skipped. Several
 * end with Restart to check that the state was saved and comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Game.AutotestTEST;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.BubbleManager;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Detail crafting at the craft machines, skipping, the storage and the craft-place upgrades.
	public class CraftingTests
	{
		#region Player's actions
		// a tap on a craft machine of the garage (InputController raises OnTapOnObject with the machine's collider)
		static void Tap(string tag)
		{
			// FindGameObjectWithTag returns a single object carrying the tag, so each craft place
			// tag must belong to exactly one machine for the tap to reach it.
			var collider = GameObject.FindGameObjectWithTag(tag).GetComponent<Collider>();
			// OnTapOnObject is a non-public instance field on the live InputController. Reading it
			// gives the delegate the game subscribed, so DynamicInvoke runs the same handlers a
			// real tap would, with false as the second argument.
			var tap = (Delegate)typeof(InputController).GetField("OnTapOnObject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameController.InputController);
			tap.DynamicInvoke(collider, false);
		}

		/// <summary>
		/// The cast throws InvalidCastException when the window stored under the id is not a T, so
		/// a wrong window id fails loudly.
		/// </summary>
		static T Window<T>(WindowId id) where T : BaseWindow { return (T)WindowManager.Instance.GetWindow(id); }
		/// <summary>
		/// Re-read on every access, so loops and assertions always see the window currently on top
		/// after frames have run.
		/// </summary>
		static BaseWindow Top { get { return WindowManager.Instance.GetOpenWindow(); } }
		static int Res(TypeResources type) { return GameController.ResourceController.GetResource(type); }
		static List<ProcessItem> Crafts(CustomResourceType type) { return GameController.UserData.craftData.GetProcessWithType(type); }

		// tap on the machine, the craft button, the tier, the craft button of the detail window (sliders at 1-1-1: detail 1)
		static void Craft(GameRun run, string machine, int tier)
		{
			// Each step is followed by three frames so the window it opens is on top before the
			// next window is fetched.
			Tap(machine);
			run.Frames(3);
			Window<CraftWindow>(WindowId.CraftWindow).OpenSelectTierWindow();
			run.Frames(3);
			// The tier is 1-based and maps to index tier - 1. Passing true includes inactive
			// items, so hidden entries still count. Tier 2 must already be owned: as the grade
			// tests show, a first click on an unbought tier buys it instead of opening the detail
			// window.
			Window<SelectTierWindow>(WindowId.SelectTierWindow).GetComponentsInChildren<TierWindowItem>(true)[tier - 1].ClickItem();
			run.Frames(3);
			// Asserts the detail parameters window opened. If the tier had to be bought or money
			// was short, a different window would be on top and the test fails here.
			Assert.IsType<DetailCraftParamsWindow>(Top);
			Window<DetailCraftParamsWindow>(WindowId.CraftParamWindow).CraftButtonListener();
			run.Frames(3);
			// Closes the tier list so the next tap on a machine starts again from its craft
			// window.
			WindowManager.Instance.Close(WindowId.SelectTierWindow);
			run.Frames(3);
		}

		// the craft window of a machine, opened by a tap, and its queue items
		static TierProgress[] Queue(GameRun run, string machine)
		{
			Tap(machine);
			run.Frames(5);
			// Empty queue slots have no ProcessItem and are dropped. Index 0 is therefore the
			// first queued detail in hierarchy order, not the first slot.
			return Window<CraftWindow>(WindowId.CraftWindow).GetComponentsInChildren<TierProgress>().Where(p => p.ProcessItem != null).ToArray();
		}

		// closes the crafting windows and the messages over them, back to what the game had open
		static void CloseAll(GameRun run)
		{
			// Closes windows only while the top one is a crafting window, storage, message or mini
			// bank. It stops at the first other window, which leaves the game's own screen open.
			while (Top is CraftWindow || Top is SelectTierWindow || Top is DetailCraftParamsWindow || Top is StorageWindow || Top is MessageBox || Top is MiniBank)
			{
				Top.Close();
				run.Frames(3);
			}
		}

		// a new save with the tutorial skipped once its first sequence has begun
		static GameRun NoTutorial()
		{
			var run = new GameRun();
			// Waits up to 100 frames for the private currentSequence to be set, so the tutorial
			// has actually begun before SkipTutorial tries to skip it.
			run.Until(() => Host.Scenes.Get<object>(GameController.TutorialController, "currentSequence") != null, 100);
			run.SkipTutorial();
			Assert.False(GameController.TutorialController.isTutorStarted);
			return run;
		}

		/// <summary>
		/// Assumes the top window is a message box whose WindowData is MessageBoxWindowData;
		/// otherwise the cast throws.
		/// </summary>
		static string MessageHeader() { return ((MessageBoxWindowData)Top.WindowData).headerKey; }
		#endregion

		[Fact]
		public void TappingAMachineCraftsADetailForItsPriceAndTheDetailWaitsOnThePlaceWhenDone()
		{
			using (var run = NoTutorial())
			{
				int money = Res(TypeResources.Money);
				Tap(Constants.Tags.ENGINE_CRAFT_PLACE);
				run.Frames(3);
				Assert.IsType<CraftWindow>(Top);

				Craft(run, Constants.Tags.ENGINE_CRAFT_PLACE, 1);
				// A tier-1 engine detail costs 5 money, so 100 becomes 95.
				Assert.Equal(money - 5, Res(TypeResources.Money));
				var item = Assert.Single(Crafts(CustomResourceType.Engine));
				Assert.Equal(1, item.detailId);
				// Craft length is 2 before any time grade. The grades test shows it dropping to 1
				// after the time grade.
				Assert.Equal(2, item.lenght);
				var place = GameController.CraftPlaceController.GetPlace(CustomResourceType.Engine);
				run.Frames(2);
				// lastState is private and only updates after frames run, hence the two frames
				// first.
				Assert.Equal(CraftState.Progress, Host.Scenes.Get<CraftState>(place, "lastState"));

				// The limit of 1,000,000 frames is only a ceiling. Until returns as soon as game
				// time passes endTime.
				Assert.True(run.Until(() => GameController.CurrentUnixTime >= item.endTime, 1000000));
				run.Frames(2);
				Assert.Equal(CraftState.Complete, Host.Scenes.Get<CraftState>(place, "lastState"));
				Assert.IsType<CraftBubble>(BubbleManager._instance.GetBubbleWithHash(Host.Scenes.Get<int>(place, "bubbleHash")));
				Assert.Single(Crafts(CustomResourceType.Engine));
				// The finished detail still waits on the place, so storage fullness stays 0 until
				// the bubble is used.
				Assert.Equal(0, GameController.Inventory.GetInventoryFullness());

				// saved; on the next start the bubble is back over the machine, and its button takes the detail
				run.Restart();
				// The same endTime after Restart shows the queue was saved and reloaded, not
				// restarted.
				Assert.Equal(item.endTime, Assert.Single(Crafts(CustomResourceType.Engine)).endTime);
				place = GameController.CraftPlaceController.GetPlace(CustomResourceType.Engine);
				run.Frames(2);
				((CraftBubble)BubbleManager._instance.GetBubbleWithHash(Host.Scenes.Get<int>(place, "bubbleHash"))).GetButtonListener();
				run.Frames(20);
				Assert.Empty(Crafts(CustomResourceType.Engine));
				Assert.Equal(1, GameController.Inventory.GetCountDetails(1, CustomResourceType.Engine));
				// A bubble hash of -1 means the place holds no bubble once the detail is taken.
				Assert.Equal(-1, Host.Scenes.Get<int>(place, "bubbleHash"));
				Assert.Equal(CraftState.Ready, Host.Scenes.Get<CraftState>(place, "lastState"));
			}
		}

		[Fact]
		public void SkippingPaysTheIntervalPriceOrAWatchedVideoAndTheReadyDetailMovesToStorage()
		{
			using (var run = NoTutorial())
			{
				// With zero credits, a paid skip cannot be afforded and opens the mini bank
				// instead.
				GameController.ResourceController.SetResource(TypeResources.Credits, 0);
				Craft(run, Constants.Tags.BODY_CRAFT_PLACE, 1);
				// Two crafts give the queue two entries, so one can be skipped while the other
				// keeps running.
				Craft(run, Constants.Tags.BODY_CRAFT_PLACE, 1);

				// no credits: the mini bank; the detail stays in craft
				var queue = Queue(run, Constants.Tags.BODY_CRAFT_PLACE);
				Assert.Equal(2, queue.Length);
				queue[0].SkipButtonListener();
				run.Frames(3);
				Assert.IsType<MiniBank>(Top);
				Assert.All(Crafts(CustomResourceType.Body), p => Assert.True(p.endTime > GameController.CurrentUnixTime));
				CloseAll(run);

				// a video the player skips finishes nothing; a watched one skips for free
				Advertisement.SetReady("rewardedVideo", true);
				Advertisement.SetShowResult(ShowResult.Skipped);
				queue = Queue(run, Constants.Tags.BODY_CRAFT_PLACE);
				queue[0].SkipButtonListener();
				run.Frames(2);
				Assert.All(Crafts(CustomResourceType.Body), p => Assert.True(p.endTime > GameController.CurrentUnixTime));
				Advertisement.SetShowResult(ShowResult.Finished);
				queue[0].SkipButtonListener();
				run.Frames(2);
				Assert.Single(Crafts(CustomResourceType.Body), p => p.endTime < GameController.CurrentUnixTime);
				// Credits stay 0, which shows the watched-video skip was free.
				Assert.Equal(0, Res(TypeResources.Credits));
				Advertisement.SetReady("rewardedVideo", false);
				CloseAll(run);

				// paid: one credit for less than a minute left
				GameController.ResourceController.SetResource(TypeResources.Credits, 3);
				queue = Queue(run, Constants.Tags.BODY_CRAFT_PLACE);
				// Picks the one detail still running, because queue[0] was already finished by the
				// video.
				queue.Single(p => p.ProcessItem.endTime > GameController.CurrentUnixTime).SkipButtonListener();
				run.Frames(2);
				// One credit paid for under a minute left: 3 becomes 2.
				Assert.Equal(2, Res(TypeResources.Credits));
				Assert.All(Crafts(CustomResourceType.Body), p => Assert.True(p.endTime < GameController.CurrentUnixTime));

				queue[0].MoveToStorageButton();
				queue[1].MoveToStorageButton();
				run.Frames(2);
				Assert.Empty(Crafts(CustomResourceType.Body));
				// Both finished details land in storage as two tier-1 body details.
				Assert.Equal(2, GameController.Inventory.GetCountDetails(1, CustomResourceType.Body));

				run.Restart();
				Assert.Equal(2, GameController.Inventory.GetCountDetails(1, CustomResourceType.Body));
			}
		}

		[Fact]
		public void ASkipDuringTheTutorialCostsNothing()
		{
			using (var run = new GameRun())
			{
				Assert.True(GameController.TutorialController.isTutorStarted);
				GameController.ResourceController.SetResource(TypeResources.Credits, 5);
				// Starts the craft directly, without windows, because the tutorial is still
				// running on this save.
				GameController.CraftPlaceController.StartCraftDetail(GameController.ConfigManager.InventoryConfig.GetResource(1, CustomResourceType.Chassis), false);
				// Pushes the end 100 seconds ahead so that outside the tutorial this skip would
				// cost credits.
				Crafts(CustomResourceType.Chassis)[0].endTime = GameController.CurrentUnixTime + 100;
				Queue(run, Constants.Tags.CHASSIS_CRAFT_PLACE)[0].SkipButtonListener();
				run.Frames(2);
				Assert.Equal(5, Res(TypeResources.Credits));
				Assert.True(Crafts(CustomResourceType.Chassis)[0].endTime < GameController.CurrentUnixTime);
			}
		}

		[Fact]
		public void AFullStorageOrALowStorageTierKeepsTheDetailAtThePlaceWithTheGamesMessage()
		{
			using (var run = NoTutorial())
			{
				GameController.ResourceController.SetResource(TypeResources.Money, 100);
				GameController.ResourceController.SetResource(TypeResources.Credits, 10);

				// a tier 2 detail: the machine's tier is bought from the tier list, the storage's tier is still 1
				Tap(Constants.Tags.ENGINE_CRAFT_PLACE);
				run.Frames(3);
				Window<CraftWindow>(WindowId.CraftWindow).OpenSelectTierWindow();
				run.Frames(3);
				Window<SelectTierWindow>(WindowId.SelectTierWindow).GetComponentsInChildren<TierWindowItem>(true)[1].ClickItem();
				// Buying tier 2 from the list costs 20: 100 becomes 80.
				Assert.Equal(80, Res(TypeResources.Money));
				Assert.Equal(2, GameController.CraftPlaceController.GetPlace(CustomResourceType.Engine).Data.tierGradeLevel);
				CloseAll(run);
				Craft(run, Constants.Tags.ENGINE_CRAFT_PLACE, 2);
				// A tier-2 engine detail costs 10: 80 becomes 70.
				Assert.Equal(70, Res(TypeResources.Money));
				var queue = Queue(run, Constants.Tags.ENGINE_CRAFT_PLACE);
				// Skip and move run in the same frame. The 10 credits pay the skip, so the move is
				// refused only by the storage tier of 1.
				queue[0].SkipButtonListener();
				queue[0].MoveToStorageButton();
				run.Frames(3);
				Assert.Equal("MessageBox_Header_NoSuitableStorageTier", MessageHeader());
				Assert.Single(Crafts(CustomResourceType.Engine));
				CloseAll(run);

				// the storage full: the message, from the queue and from the place's own move
				GameController.Inventory.AddItem(1, GameController.Inventory.Size.GetValue(), CustomResourceType.Chassis);
				// After this call, the queue's move reports the full storage rather than the
				// storage tier.
				GameController.Inventory.GradeTearInventory(false);
				queue = Queue(run, Constants.Tags.ENGINE_CRAFT_PLACE);
				queue[0].MoveToStorageButton();
				run.Frames(3);
				Assert.Equal("MessageBox_Header_NoPlaceInStorage", MessageHeader());
				CloseAll(run);
				// The place's own move returns false and uses a different message key from the
				// queue button's.
				Assert.False(GameController.CraftPlaceController.MoveToInventory(Crafts(CustomResourceType.Engine)[0]));
				run.Frames(3);
				Assert.Equal("MessageBox_Header_StorageIsFull", MessageHeader());
				Assert.Single(Crafts(CustomResourceType.Engine));
			}
		}

		[Fact]
		public void AfterBuyingATierFromTheListAShortCraftPriceOpensTheMiniBankForTheDetail()
		{
			using (var run = NoTutorial())
			{
				// the player buys tier 2 with his last money, then taps the tier again
				GameController.ResourceController.SetResource(TypeResources.Money, 20);
				Tap(Constants.Tags.ENGINE_CRAFT_PLACE);
				run.Frames(3);
				Window<CraftWindow>(WindowId.CraftWindow).OpenSelectTierWindow();
				run.Frames(3);
				var tier = Window<SelectTierWindow>(WindowId.SelectTierWindow).GetComponentsInChildren<TierWindowItem>(true)[1];
				tier.ClickItem();
				Assert.Equal(0, Res(TypeResources.Money));
				Assert.Equal(2, GameController.CraftPlaceController.GetPlace(CustomResourceType.Engine).Data.tierGradeLevel);
				tier.ClickItem();
				run.Frames(3);
				Assert.IsType<MiniBank>(Top);
				// The mini bank records where it was opened from, here the tier selection of the
				// detail.
				Assert.Equal("DetailSelectTier", ((Assets.Scripts.UI.Windows.WindowData.MiniBankData)Top.WindowData).place);
			}
		}

		[Fact]
		public void TheStorageListsTheDetailsSellsThemShowsItsFillAndBuysSizeAndTier()
		{
			using (var run = NoTutorial())
			{
				GameController.ResourceController.SetResource(TypeResources.Money, 30);
				GameController.Inventory.AddItem(1, 1, CustomResourceType.Engine);
				GameController.Inventory.AddItem(2, 1, CustomResourceType.Body);

				GameController.ViewPathController.StartMovement(Assets.Scripts.Game.CameraController.ViewPathType.ToCrafting1, true);
				// Storage button appears only once the camera reaches the crafting view. Frames of
				// 0.1 s give up to 10 s.
				Assert.True(run.Until(() => WindowManager.Instance.IsOpenUnmodalWindow(WindowId.StorageButtonWindow), 100, 0.1f));
				run.Frames(60, 0.01f);
				var button = Window<StorageButtonWindow>(WindowId.StorageButtonWindow);
				// Two details in a storage of size 10 give a fill of 2/10 = 0.2, compared to one
				// decimal place.
				Assert.Equal(0.2f, Host.Scenes.Get<Image>(button, "pogressImage").fillAmount, 1);
				button.TapOnStorageButton();
				run.Frames(10, 0.1f);
				var storage = Window<StorageWindow>(WindowId.StorageWindow);
				Assert.Same(storage, Top);
				var items = storage.GetComponentsInChildren<Assets.Scripts.UI.Components.StorageItem>();
				Assert.Equal(2, items.Length);
				var info = Host.Scenes.Get<HorizontalInfoComponent>(items[1], "infoComponent");
				Assert.Equal("Body T1-2", Host.Scenes.Get<Assets.Scripts.Game.Locale.UILocale>(info, "nameLabel").GetComponent<Text>().text);
				var ttx = Host.Scenes.Get<List<TTXVisualize>>(info, "detailTtxList").Select(t => Host.Scenes.Get<Assets.Scripts.Game.Locale.UILocale>(t, "nameLabel").GetComponent<Text>().text);
				Assert.Equal(new[] { "Drag (cX)", "Rigidity", "Swag" }, ttx.OrderBy(t => t));

				items[0].SellButtonListener();
				run.Frames(60, 0.01f);
				// Selling the tier-1 engine pays 5: 30 becomes 35. The fill then drops to 1/10 =
				// 0.1.
				Assert.Equal(35, Res(TypeResources.Money));
				Assert.Equal(0, GameController.Inventory.GetCountDetails(1, CustomResourceType.Engine));
				Assert.Equal(0.1f, Host.Scenes.Get<Image>(button, "pogressImage").fillAmount, 1);

				var grades = Host.Scenes.Get<List<OneInventoryGrade>>(storage, "gradeList");
				grades[0].OnGradeUpClick();
				// The size grade costs 20 and raises size from 10 to 15: money 35 becomes 15.
				Assert.Equal(15, GameController.Inventory.Size.GetValue());
				Assert.Equal(15, Res(TypeResources.Money));
				grades[1].OnGradeUpClick();
				run.Frames(3);
				// With 15 money the tier grade cannot be paid, so the mini bank opens and the tier
				// stays 1. At 20 it succeeds.
				Assert.IsType<MiniBank>(Top);
				Assert.Equal(1, GameController.Inventory.Tier.GetValue());
				GameController.ResourceController.SetResource(TypeResources.Money, 20);
				grades[1].OnGradeUpClick();
				Assert.Equal(2, GameController.Inventory.Tier.GetValue());

				run.Restart();
				Assert.Equal(15, GameController.Inventory.Size.GetValue());
				Assert.Equal(2, GameController.Inventory.Tier.GetValue());
				// Fullness 1 is the single body detail left after the sale.
				Assert.Equal(1, GameController.Inventory.GetInventoryFullness());
			}
		}

		[Fact]
		public void CraftPlaceGradesPayAndApplyToTheNextCraft()
		{
			using (var run = NoTutorial())
			{
				GameController.ResourceController.SetResource(TypeResources.Money, 100);
				Craft(run, Constants.Tags.CHASSIS_CRAFT_PLACE, 1);
				Craft(run, Constants.Tags.CHASSIS_CRAFT_PLACE, 1);
				// Two tier-1 chassis crafts at 5 each: 100 becomes 90.
				Assert.Equal(90, Res(TypeResources.Money));
				Tap(Constants.Tags.CHASSIS_CRAFT_PLACE);
				run.Frames(3);
				var craft = Window<CraftWindow>(WindowId.CraftWindow);
				craft.OpenSelectTierWindow();
				run.Frames(3);
				// With two crafts queued, the place of size 2 refuses a third with this message.
				Assert.Equal("No free places!", ((MessageBoxWindowData)Top.WindowData).bodyKey);
				CloseAll(run);

				Tap(Constants.Tags.CHASSIS_CRAFT_PLACE);
				run.Frames(3);
				var grades = Host.Scenes.Get<List<OneCraftPlaceGrade>>(craft, "gradeList");
				grades[0].OnGradeUpClick();
				grades[2].OnGradeUpClick();
				var place = GameController.CraftPlaceController.GetPlace(CustomResourceType.Chassis);
				// Size and time grades together cost 40: 90 becomes 50. Size becomes 3 and time
				// becomes 10.
				Assert.Equal(50, Res(TypeResources.Money));
				Assert.Equal(3, place.GradableSize.GetValue());
				Assert.Equal(10, place.GradeTime.GetValue());
				grades[1].OnGradeUpClick();
				run.Frames(3);
				// The tier grade costs 20: 50 becomes 30.
				Assert.Equal(30, Res(TypeResources.Money));
				Assert.Equal(2, place.Data.tierGradeLevel);
				CloseAll(run);

				Craft(run, Constants.Tags.CHASSIS_CRAFT_PLACE, 1);
				Assert.Equal(3, Crafts(CustomResourceType.Chassis).Count);
				// The third craft, allowed by the new size, takes length 1 instead of 2 after the
				// time grade.
				Assert.Equal(1, Crafts(CustomResourceType.Chassis)[2].lenght);

				GameController.ResourceController.SetResource(TypeResources.Money, 0);
				Tap(Constants.Tags.CHASSIS_CRAFT_PLACE);
				run.Frames(3);
				// With 0 money the size grade changes nothing, so the size stays 3.
				Host.Scenes.Get<List<OneCraftPlaceGrade>>(craft, "gradeList")[0].OnGradeUpClick();
				run.Frames(3);
				Assert.Equal(3, place.GradableSize.GetValue());
				Assert.False(GameController.TutorialController.isTutorStarted);
				Assert.True(GameController.UserData.craftData.NeedSave());

				run.Restart();
				var data = GameController.CraftPlaceController.GetPlace(CustomResourceType.Chassis).Data;
				// Restart shows each of the three grade levels saved at 2.
				Assert.Equal(new[] { 2, 2, 2 }, new[] { data.sizeGradeLevel, data.tierGradeLevel, data.timeGradeLevel });
			}
		}

		[Fact]
		public void TheAutotestCraftsSkipsAndMovesADetailToStorage()
		{
			using (var run = NoTutorial())
			{
				// One credit pays the autotest's skip, which is why 0 credits remain at the end.
				GameController.ResourceController.SetResource(TypeResources.Credits, 1);
				// This preference selects the crafting autotest, which is read when the game
				// starts, hence the Restart.
				PlayerPrefs.SetString("TEST", "crafting");
				run.Restart();
				var autotest = UnityEngine.Object.FindObjectOfType<AutotestController>();
				// Waits up to 100 frames of 0.3 s for the autotest to run all its elements.
				Assert.True(run.Until(() => Host.Scenes.Get<AutoTest>(autotest, "autoTest").elements.Count == 0, 100, 0.3f));
				Assert.Equal("", Host.Scenes.Get<string>(autotest, "error"));
				Assert.Empty(Crafts(CustomResourceType.Body));
				Assert.Equal(0, Res(TypeResources.Credits));
			}
		}
	}
}
