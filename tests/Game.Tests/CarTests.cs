/*
 * Drives the garage game's car craft, showroom, customization and collection through the same
 * window calls and listeners the UI buttons fire, then checks resources, saved user data and scene
 * objects. Each test starts a GameRun, skips the tutorial, sets resources with Give and Take, and
 * advances frames so windows and camera moves settle. The helpers chain: OpenParams closes popups,
 * moves the camera to the craft area, opens the craft window and clicks a free slot and a tier,
 * and CraftInWindows then sets every slider to zero and presses craft. Most tests end with
 * run.Restart to prove the state was saved and read back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Scripts.Game.AutotestTEST;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.CarKit;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.Collection;
using Assets.Scripts.UI.BubbleManager;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class CarTests
	{
		/// <summary>
		/// Casts the window of that id to the type the caller expects, so a window of another type
		/// throws InvalidCastException and fails the test.
		/// </summary>
		static T Window<T>(WindowId id) where T : BaseWindow { return (T)WindowManager.Instance.GetWindow(id); }
		static bool IsOpen(WindowId id) { return WindowManager.Instance.IsWindowOpen(id); }
		static int Count(TypeResources type) { return GameController.ResourceController.GetResource(type); }
		/// <summary>
		/// Adds to the current count, so Give(Details, 15 - Count(Details)) lifts the count to
		/// exactly 15 when it starts below that.
		/// </summary>
		static void Give(TypeResources type, int count) { GameController.ResourceController.AddResource(new UseResource { type = type, count = count }); }
		/// <summary>
		/// Spends the whole current count, leaving zero; the tests use it to force the
		/// short-of-resources paths that open the mini bank.
		/// </summary>
		static void Take(TypeResources type) { GameController.ResourceController.UseResource(new UseResource { type = type, count = Count(type) }); }

		// closes the popups the cars' jobs open, as their close buttons do
		static readonly WindowId[] Popups =
		{
			WindowId.CarCraft, WindowId.CarCraftTierWIndow, WindowId.DetailCarWindow, WindowId.MiniBank, WindowId.MessageBox,
			WindowId.SellCarWindow, WindowId.CarShopWindow, WindowId.ShopOneCar, WindowId.NewCarWindow
		};
		/// <summary>
		/// Closes the top window only while one of Popups is on top, with three frames after each
		/// close for it to finish. The cap of five closes stops a popup that will not close from
		/// looping forever, and a window outside Popups on top ends the loop at once.
		/// </summary>
		static void CloseAll(GameRun run)
		{
			for (int i = 0; i < 5 && Popups.Any(WindowManager.Instance.IsWindowOpenOnTop); i++)
			{
				WindowManager.Instance.CloseTopWindow();
				run.Frames(3);
			}
		}

		// the craft window's empty slot and a tier (the first by default) open the params window
		static CraftParamsWindow OpenParams(GameRun run, int tier = 0)
		{
			// Any popup left open by an earlier step would sit over the craft window, so it is
			// closed first.
			CloseAll(run);
			ToPlace(run, ViewPathType.ToCrafting2);
			WindowManager.Open(WindowId.CarCraft);
			run.Frames(5);
			// The first slot item whose empty container is shown is a free slot; First throws when
			// every slot is busy, which fails the test.
			Window<BaseWindow>(WindowId.CarCraft).GetComponentsInChildren<CarCraftProgress>(true)
				.First(p => Host.Scenes.Get<GameObject>(p, "EmptyContainer").activeSelf).PressToCraftListener();
			run.Frames(5);
			// The tier index counts tier items in child order, inactive ones included, so 0 is the
			// first tier and 1 the second.
			Window<BaseWindow>(WindowId.CarCraftTierWIndow).GetComponentsInChildren<CarTierItem>(true).ElementAt(tier).OnClickItem();
			run.Frames(5);
			return Window<CraftParamsWindow>(WindowId.DetailCarWindow);
		}

		// the params window's sliders at their first place and its craft button
		static void CraftInWindows(GameRun run, int tier = 0)
		{
			var parameters = OpenParams(run, tier);
			// With every slider at its first position the craft is car 1, as the first test
			// checks.
			foreach (var slider in parameters.GetComponentsInChildren<Slider>(true)) slider.value = 0f;
			parameters.CraftButtonListener();
			run.Frames(5);
		}

		// the camera's move to a place of the garage, as the bottom panel's buttons start it
		static void ToPlace(GameRun run, ViewPathType place)
		{
			GameController.ViewPathController.StartMovement(place);
			// Twenty frames give the camera move time to reach the place before any window there
			// is opened.
			run.Frames(20, 0.3f);
		}

		// the craft window's item of a busy slot
		static CarCraftProgress SlotItem(GameRun run, int slot)
		{
			CloseAll(run);
			WindowManager.Open(WindowId.CarCraft);
			run.Frames(5);
			// Picks the item by its slotId field rather than its position, so a busy slot is found
			// whatever order the items come in.
			return Window<BaseWindow>(WindowId.CarCraft).GetComponentsInChildren<CarCraftProgress>(true).First(p => Host.Scenes.Get<int>(p, "slotId") == slot);
		}

		[Fact]
		public void CraftingACarInTheWindowsTakesItsDetailsAndTimeThenCollectsItAndSchedulesItsNotification()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				// Details go to 15 and the craft leaves 5 (checked below), so car 1 at the first
				// settings costs 10 details.
				Give(TypeResources.Details, 15 - Count(TypeResources.Details));
				CraftInWindows(run);

				// Slot 0's saved record: the same object is read again after the craft ends, so
				// its isCompleteCraft flips in place.
				var slot = GameController.UserData.carCraftData.craftData[0];
				Assert.Equal(1, slot.carID);
				Assert.False(slot.isCompleteCraft);
				// the params window listed the car's characteristics, a row each
				var rows = Host.Scenes.Get<List<CarCraftGridItem>>(Window<CraftParamsWindow>(WindowId.DetailCarWindow), "ttxList");
				// Compares the config's characteristic values for car 1, in order, with each row's
				// value label; a row too many or too few also fails.
				Assert.Equal(GameController.ConfigManager.CarCraftConfig.GetCarByID(1).GetTtxList().Select(t => t.Value.ToString()), rows.Select(r => Host.Scenes.Get<UILocale>(r, "valueLabel").CachedText.text));
				Assert.Equal(5, Count(TypeResources.Details));
				Assert.False(IsOpen(WindowId.DetailCarWindow));
				Assert.True(Object.FindObjectOfType<CarKit>().gameObject.activeSelf);

				// Losing focus is when the craft's push notification is scheduled; a positive
				// secondsFromNow means it is set for a time still ahead. Focus comes back before
				// the wait.
				EngineHost.Focus(false);
				Assert.Contains(EtceteraAndroid.ScheduledNotifications, n => n.title == Locale.Instance.GetLocale("PUSH_CRAFT_CAR_TITLE") && n.secondsFromNow > 0);
				EngineHost.Focus(true);

				// The craft's end is compared with the clock, so real time has to pass; after 2.1
				// seconds three frames let the game mark the slot complete and add car 1 to the
				// collection.
				Thread.Sleep(2100);
				run.Frames(3);
				Assert.True(slot.isCompleteCraft);
				Assert.True(GameController.UserData.collections.ExistCar(1));

				// a finished car waiting in its slot is not finished again on the next start
				int finished = GameController.UserData.purchaseData.activeData.count;
				run.Restart();
				Assert.True(GameController.UserData.carCraftData.craftData[0].isCompleteCraft);
				Assert.Equal(finished, GameController.UserData.purchaseData.activeData.count);
			}
		}

		[Fact]
		public void EverySliderSettingShowsItsCarOrNoneAndASettingWithNoCarAnswersWithTheGamesMessage()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				GameController.UserData.collections.AddCar(1);
				var thrown = new List<string>();
				// Any logged text containing "Exception" is collected, whatever its log type, and
				// the test fails if the list is not empty.
				Application.LogCallback log = (text, stack, type) => { if (text.Contains("Exception")) thrown.Add(text); };
				Application.logMessageReceived += log;
				try
				{
					Take(TypeResources.Details);
					var parameters = OpenParams(run);
					var sliders = parameters.GetComponentsInChildren<Slider>(true);
					var title = Host.Scenes.Get<Assets.Scripts.Game.Locale.UILocale>(parameters, "Title").GetComponent<Text>();
					var cars = new List<int>();
					// 125 is every mix of three sliders at five positions each. Integer division
					// picks each slider's step, for example s = 37: 37/25 = 1 gives 0.25, 37/5 % 5
					// = 2 gives 0.5, and 37 % 5 = 2 gives 0.5.
					for (int s = 0; s < 125; s++)
					{
						sliders[0].value = s / 25 / 4f;
						sliders[1].value = s / 5 % 5 / 4f;
						sliders[2].value = s % 5 / 4f;
						var car = parameters.GetCarForCraft();
						cars.Add(car == null ? -1 : car.ID);
						// Only car 1 was added to the collection above, so it alone shows its
						// name; car 2 and the settings with no car all show "Unknown car".
						Assert.Equal(car != null && car.ID == 1 ? "Car T1-1" : "Unknown car", title.text);
					}
					// Across all 125 settings the result is no car, car 1 or car 2, and nothing
					// else.
					Assert.Equal(new[] { -1, 1, 2 }, cars.Distinct().OrderBy(c => c));
					Assert.Empty(thrown);

					// 3-1-1 holds no car: its craft button says so, short of details too, and the window comes back
					sliders[0].value = 0.5f;
					sliders[1].value = 0f;
					sliders[2].value = 0f;
					parameters.CraftButtonListener();
					run.Frames(3);
					// The message's body key is compared as it stands, the double space included.
					Assert.Equal("Craft resource  not found", ((MessageBoxWindowData)WindowManager.Instance.GetOpenWindow().WindowData).bodyKey);
					WindowManager.Instance.CloseTopWindow();
					run.Frames(3);
					Assert.True(IsOpen(WindowId.DetailCarWindow));
					Assert.Empty(thrown);
					// Nothing was started, so slot 0 is still free after the message.
					Assert.True(GameController.CarCraftController.IsSlotFree(0));
				}
				finally
				{
					Application.logMessageReceived -= log;
				}
			}
		}

		[Fact]
		public void TwoCarsEndingInTheSameSecondAreBothBuiltOnThePodium()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				// Twenty details pay for two crafts at 10 each.
				Give(TypeResources.Details, 20);
				CraftInWindows(run);
				CraftInWindows(run);
				CloseAll(run);
				var slots = GameController.UserData.carCraftData.craftData;
				// Both slots get the same end time one second in the past, so the next frames end
				// both crafts together.
				foreach (var slot in slots) slot.targetCraftTime = GameController.CurrentUnixTime - 1;
				run.Frames(3);
				Assert.True(slots[0].isCompleteCraft && slots[1].isCompleteCraft);
				var place = Object.FindObjectOfType<CarCraftPlace>();
				// The podium shows slot 1's finished car with its model built, and no CarKit is
				// left in the scene.
				Assert.Equal(1, Host.Scenes.Get<int>(place, "slotID"));
				Assert.NotNull(Host.Scenes.Get<GameObject>(place, "carModel"));
				Assert.Null(Object.FindObjectOfType<CarKit>());
			}
		}

		[Fact]
		public void SwitchingCraftSlotsWhileACarLoadsStillBuildsTheChosenSlotsCar()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				Give(TypeResources.Details, 20);
				CraftInWindows(run);
				var parameters = OpenParams(run);
				// Every slider at its last position crafts car 2 in the second slot, as checked
				// below.
				foreach (var slider in parameters.GetComponentsInChildren<Slider>(true)) slider.value = 1f;
				parameters.CraftButtonListener();
				CloseAll(run);
				var slots = GameController.UserData.carCraftData.craftData;
				Assert.Equal(new[] { 1, 2 }, slots.Select(s => s.carID));
				foreach (var slot in slots) slot.targetCraftTime = GameController.CurrentUnixTime - 1;
				run.Frames(3);
				// After the restart the slots' car models are loaded anew, so slot 1's car is not
				// yet loaded when the HUD turns to it.
				run.Restart();
				ToPlace(run, ViewPathType.ToCrafting2);

				// the player turns the right HUD to slot 1, whose car is not loaded yet, and back to slot 0 before it is; each turn ends with the podium's hide
				var hud = Window<CarCraftRightHUD>(WindowId.CarCraftRightHUD);
				// Each turn is followed by ChangeCraftModel, the podium's hide. The last turn, to
				// slot 0, has to win, so the model left standing is car 1's body, t1carbody1.
				hud.OnSelectedPlace(1);
				GameController.ProxyController.ChangeCraftModel();
				hud.OnSelectedPlace(0);
				GameController.ProxyController.ChangeCraftModel();
				run.Frames(5);
				var model = Host.Scenes.Get<GameObject>(Object.FindObjectOfType<CarCraftPlace>(), "carModel");
				Assert.True(model != null && model.activeSelf, "no car stands on the craft podium");
				Assert.Equal("t1carbody1", model.GetComponent<Assets.Scripts.Game.CarCustomization.CarComponent>().bundle);
			}
		}

		[Fact]
		public void CraftingWithoutTheDetailsOpensTheMiniBankAndLeavesTheSlotFree()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				// With no details left the craft cannot be paid for.
				Take(TypeResources.Details);
				CraftInWindows(run);
				Assert.True(IsOpen(WindowId.MiniBank));
				Assert.True(GameController.CarCraftController.IsSlotFree(0));
			}
		}

		[Fact]
		public void SkippingACraftIsFreeOnceThenPaidOrTheMiniBankAndTheCarMovesToTheShowroom()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				// Thirty details cover three crafts. Credits are emptied so that only the one
				// credit given later can pay the second skip.
				Give(TypeResources.Details, 30);
				Take(TypeResources.Credits);
				var controller = Object.FindObjectOfType<AutotestController>();

				CraftInWindows(run);
				SlotItem(run, 0).SkipButtonListener();
				Assert.True(GameController.CarCraftController.IsCompleteCraftCar(0));
				run.Frames(5);
				Assert.NotNull(Host.Scenes.Get<GameObject>(Object.FindObjectOfType<CarCraftPlace>(), "carModel"));

				// the second skip costs the credit the skip table asks, the third finds none and opens the mini bank
				CraftInWindows(run);
				Give(TypeResources.Credits, 1);
				// These steps from the autotest set take slot 1 as their float parameter and
				// report failures in the controller's error field; an empty or null error means
				// they passed.
				new CheckIfCarInCrafting().TEST(new OneAutoTestElement { floatParams = new List<float> { 1 } }, controller);
				new SkipCraftCar().TEST(new OneAutoTestElement { floatParams = new List<float> { 1 } }, controller);
				Assert.True(GameController.CarCraftController.IsCompleteCraftCar(1));
				Assert.Equal(0, Count(TypeResources.Credits));
				Assert.Equal("", Host.Scenes.Get<string>(controller, "error") ?? "");

				// Called before the third craft, which the next lines expect to land in slot 2
				// while slots 0 and 1 still hold finished cars.
				GameController.CarCraftController.GradeCount(true);
				CraftInWindows(run);
				SlotItem(run, 2).SkipButtonListener();
				run.Frames(3);
				// The single credit went on the second skip, so this skip cannot be paid: the
				// craft goes on and the mini bank opens.
				Assert.False(GameController.CarCraftController.IsCompleteCraftCar(2));
				Assert.True(IsOpen(WindowId.MiniBank));

				// Slot 0's car goes to the showroom through its listener and slot 1's through the
				// autotest step, so the inventory holds two cars.
				SlotItem(run, 0).MoveToGarageistener();
				new MoveCarToGarage().TEST(new OneAutoTestElement { floatParams = new List<float> { 1 } }, controller);
				Assert.Equal(2, GameController.UserData.inventoryData.cars.Count);
				Assert.True(GameController.CarCraftController.IsSlotFree(0));
				new CheckIfCarInGarage().TEST(new OneAutoTestElement { floatParams = new List<float> { 1, 1 } }, controller);
				Assert.Equal("", Host.Scenes.Get<string>(controller, "error") ?? "");
			}
		}

		[Fact]
		public void AVideoSkipOnTheCraftScreenEndsTheCraftOnceForNothing()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				Give(TypeResources.Details, 20);
				CraftInWindows(run);
				SlotItem(run, 0).SkipButtonListener();
				CraftInWindows(run);
				CloseAll(run);
				// The right HUD selects slot 1, so the bottom HUD's skip acts on it; slot 0
				// already used the one free skip.
				GameController.CarCraftController.RightHudPlaceClicked(1);
				run.Frames(3);
				int ends = 0, credits = Count(TypeResources.Credits);
				// Counts end events, to prove the video skip ends the craft exactly once.
				GameController.CarCraftController.OnEndCraftCar += slot => ends++;
				Advertisement.SetReady("rewardedVideo", true);
				Advertisement.SetShowResult(ShowResult.Finished);
				try
				{
					Window<CarCraftBottomHUD>(WindowId.CarCraftBottomHUD).OnSkipClick();
				}
				finally
				{
					// The ready flag is reset even if the click throws, so later tests start with
					// no video ready.
					Advertisement.SetReady("rewardedVideo", false);
				}
				run.Frames(3);
				Assert.Equal(1, ends);
				Assert.True(GameController.CarCraftController.IsCompleteCraftCar(1));
				// The credits are unchanged: a skip paid by a finished video costs nothing.
				Assert.Equal(credits, Count(TypeResources.Credits));
			}
		}

		[Fact]
		public void CraftStationUpgradesPayAndRaiseItsSlotsCraftTimeAndTierOrOpenTheMiniBank()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				// No money, so the first capacity upgrade cannot be paid.
				Take(TypeResources.Money);
				ToPlace(run, ViewPathType.ToCrafting2);
				var blocks = Window<CarCraftBottomHUD>(WindowId.CarCraftBottomHUD).GetComponentsInChildren<CarCraftBottomOneGradeBlock>(true);
				var capacity = blocks.First(b => Host.Scenes.Get<CarCraftBottomOneGradeType>(b, "gradeType") == CarCraftBottomOneGradeType.capacity);
				var time = blocks.First(b => Host.Scenes.Get<CarCraftBottomOneGradeType>(b, "gradeType") == CarCraftBottomOneGradeType.time);
				var tier = blocks.First(b => Host.Scenes.Get<CarCraftBottomOneGradeType>(b, "gradeType") == CarCraftBottomOneGradeType.tier);
				var craft = GameController.CarCraftController;
				// Before any upgrade the craft time reads 3; after the time upgrade it reads 2.
				Assert.Equal(3, craft.GetCarCraftTime(2));

				capacity.OnGradeUpClick();
				// Unpaid, the places count stays at its starting 2 and the mini bank opens
				// instead.
				Assert.Equal(2, craft.GetPlacesCount());
				Assert.True(IsOpen(WindowId.MiniBank));
				CloseAll(run);

				// Seventy is exactly the cost of the capacity, time and tier upgrades together,
				// leaving zero.
				Give(TypeResources.Money, 70);
				capacity.OnGradeUpClick();
				time.OnGradeUpClick();
				tier.OnGradeUpClick();
				Assert.Equal(0, Count(TypeResources.Money));
				Assert.Equal(2, craft.GetAvailableTier());
				Assert.Equal(3, craft.GetPlacesCount());
				// The save gains a slot record for the new place, three in all.
				Assert.Equal(3, GameController.UserData.carCraftData.craftData.Count);
				Assert.Equal(2, craft.GetCarCraftTime(2));

				// the second tier's cars can now be crafted
				Give(TypeResources.Details, 20);
				// Tier index 1 is the second tier, unlocked by the tier upgrade; its first
				// settings craft car 3.
				CraftInWindows(run, 1);
				Assert.Equal(3, GameController.UserData.carCraftData.craftData[0].carID);

				run.Restart();
				Assert.Equal(3, GameController.CarCraftController.GetPlacesCount());
				Assert.Equal(2, GameController.CarCraftController.GetAvailableTier());
				Assert.Equal(2, GameController.CarCraftController.GetCarCraftTime(2));
			}
		}

		[Fact]
		public void TheShowroomSellsACarForItsManagerPriceOrTheVideoMultipleAndItsUpgradesPay()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				// a manager hired before the cars come raises their price by his modifier
				Give(TypeResources.Money, 20);
				// Twenty money buys manager 1, whose modifier must be above 1 for the price checks
				// below to mean anything.
				Assert.True(GameController.ManagerController.TryBuyManager(1));
				float manager = GameController.ManagerController.GetManagerModifier();
				Assert.True(manager > 1f);
				var shop = GameController.ShopCarsController;
				// Packages 1 and 3 put their cars into the showroom's places.
				shop.AddCarsFromPackage(1);
				shop.AddCarsFromPackage(3);

				// at the showroom its place opens the place wheel, a button a place, and shows the place's car
				GameController.ViewPathController.StartMovement(ViewPathType.Shop1);
				// Waits up to 200 frames, passing 0.2, until both the showroom HUD and the
				// single-car window are open.
				Assert.True(run.Until(() => WindowManager.Instance.IsOpenUnmodalWindow(WindowId.CarShopHUD) && IsOpen(WindowId.ShopOneCar), 200, 0.2f));
				run.Frames(5);
				var wheel = Host.Scenes.Get<Assets.Scripts.UI.Components.ScrollWheel.ScrollWheel>(Window<ShopOneCarHud>(WindowId.ShopOneCar), "scrollWheel");
				// The wheel has one button for each showroom place.
				Assert.Equal(shop.GetPlacesCount(), Host.Scenes.Get<List<Button>>(wheel, "items").Count);
				Assert.NotNull(Host.Scenes.Get<GameObject>(Object.FindObjectOfType<Assets.Scripts.Game.Logic.Shop.CarShopPlace>(), "currentModel"));
				Window<ShopOneCarHud>(WindowId.ShopOneCar).IDPressed(0);
				int money = Count(TypeResources.Money);
				var car = GameController.UserData.inventoryData.GetCarByPlace(0);
				// GetPrice applies the manager's modifier and GetPrice(false) does not. For
				// example, a modifier of 1.25 gives a price of CeilToInt(37.5) = 38 and a video
				// price of CeilToInt(75) * 2 = 150.
				int price = Mathf.CeilToInt(30 * manager), videoPrice = Mathf.CeilToInt(60 * manager) * 2;
				Assert.Equal(price, car.GetPrice().count);
				Assert.Equal(30, car.GetPrice(false).count);

				// the showroom's HUD sell button opens the sell window
				Window<ManagerBubble1>(WindowId.CarShopHUD).SellClick();
				run.Frames(5);
				Window<SellCarWindow>(WindowId.SellCarWindow).SellButtonListener();
				run.Frames(5);
				Assert.Equal(money + price, Count(TypeResources.Money));
				Assert.Single(GameController.UserData.inventoryData.cars);

				// for a video the price is paid twice over, and only when a video is ready
				var left = GameController.UserData.inventoryData.cars[0];
				shop.VewCar(left.placeNum, true);
				WindowManager.Open(WindowId.SellCarWindow);
				run.Frames(5);
				// No video is ready yet, so this press sells nothing.
				Window<SellCarWindow>(WindowId.SellCarWindow).SellVideoButtonListener();
				Assert.Single(GameController.UserData.inventoryData.cars);
				Advertisement.SetReady("rewardedVideo", true);
				Advertisement.SetShowResult(ShowResult.Finished);
				try
				{
					Window<SellCarWindow>(WindowId.SellCarWindow).SellVideoButtonListener();
				}
				finally
				{
					Advertisement.SetReady("rewardedVideo", false);
				}
				run.Frames(5);
				Assert.Equal(money + price + videoPrice, Count(TypeResources.Money));
				Assert.Empty(GameController.UserData.inventoryData.cars);

				// garage capacity and tier: paid from the shop window, the mini bank when short
				CloseAll(run);
				// With no money the size upgrade fails: the places count stays at 4 and the mini
				// bank opens.
				Take(TypeResources.Money);
				WindowManager.Open(WindowId.CarShopWindow);
				run.Frames(5);
				var grades = Window<CarShopWindow>(WindowId.CarShopWindow);
				grades.OnSizeGradeClick();
				Assert.Equal(4, shop.GetPlacesCount());
				Assert.True(IsOpen(WindowId.MiniBank));
				// Eighty pays the size and tier upgrades exactly, leaving zero.
				Give(TypeResources.Money, 80);
				grades.OnSizeGradeClick();
				grades.OnTierGradeClick();
				Assert.Equal(0, Count(TypeResources.Money));
				Assert.Equal(5, shop.GetPlacesCount());
				Assert.Equal(3, shop.GetMaxTier());
				run.Restart();
				Assert.Equal(5, GameController.ShopCarsController.GetPlacesCount());
				Assert.Equal(3, GameController.ShopCarsController.GetMaxTier());
			}
		}

		[Fact]
		public void AFinishedCarStaysInItsSlotWithAMessageWhenTheShowroomIsFull()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				Give(TypeResources.Details, 10);
				// Four cars from package 2 fill all four showroom places, so a fifth car has
				// nowhere to go.
				for (int i = 0; i < 4; i++) GameController.ShopCarsController.AddCarsFromPackage(2);
				CraftInWindows(run);
				SlotItem(run, 0).SkipButtonListener();
				// The move fails: a message box opens, the showroom still holds four cars, and
				// slot 0 keeps its car.
				SlotItem(run, 0).MoveToGarageistener();
				run.Frames(5);
				Assert.True(IsOpen(WindowId.MessageBox));
				Assert.Equal(4, GameController.UserData.inventoryData.cars.Count);
				Assert.False(GameController.CarCraftController.IsSlotFree(0));
			}
		}

		// the customize window's paint items, opened from the place the camera stands at (showroom or car craft)
		static List<CustomizationRenderer> Paints(GameRun run)
		{
			// The game picks the customize place from where the camera stands, and twenty frames
			// give the camera time to reach it.
			GameController.instance.ToCustomiztionPlace();
			run.Frames(20, 0.3f);
			Assert.True(IsOpen(WindowId.CustomizeWindow));
			return Window<CustomizeWindow>(WindowId.CustomizeWindow).GetComponentsInChildren<CustomizationRenderer>().ToList();
		}

		static Button CarPanelButton(string name)
		{
			// The button is found by its object name, inactive ones included; First throws if no
			// button has that name.
			return Window<ManagerBubble1>(WindowId.CarShopHUD).GetComponentsInChildren<Button>(true).First(b => b.name == name);
		}

		[Fact]
		public void CustomizingAShowroomCarPaysForEachPaintOnceAppliesItAndItsPriceModifiersAndSaves()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				GameController.ShopCarsController.AddCarsFromPackage(1);
				ToPlace(run, ViewPathType.Shop1);
				GameController.ShopCarsController.VewCar(0, true);
				var items = Paints(run);
				Assert.Equal(new[] { 1, 2 }, items.Select(r => r.Element.id));
				var car = GameController.UserData.inventoryData.GetCarByPlace(0);

				// short of its price: the mini bank, nothing applied
				Take(TypeResources.Money);
				items[0].OnClickItem();
				Assert.True(IsOpen(WindowId.MiniBank));
				Assert.Empty(car.applyedElemets);
				Assert.False(items[0].IsSelect);
				WindowManager.Instance.CloseTopWindow();
				run.Frames(3);

				// paint 1 completes the car's combo (price x2), paint 2 adds its own 10 and 5 swag; a paint bought once is free again
				Give(TypeResources.Money, 10);
				float swag = car.GetTTX(CarCraftTTXType.SWAG);
				// The items are taken again after the mini bank closes and sorted by element id,
				// so index 0 is paint 1 and index 1 is paint 2.
				items = Window<CustomizeWindow>(WindowId.CustomizeWindow).GetComponentsInChildren<CustomizationRenderer>().OrderBy(r => r.Element.id).ToList();
				items[0].OnClickItem();
				// Paint 1 costs 5 of the 10 and doubles the base price from 30 to 60, with swag
				// unchanged.
				Assert.Equal(5, Count(TypeResources.Money));
				Assert.Equal(60, car.GetPrice(false).count);
				Assert.Equal(swag, car.GetTTX(CarCraftTTXType.SWAG));
				items[1].OnClickItem();
				Assert.Equal(0, Count(TypeResources.Money));
				// Paint 2 takes the last 5 and replaces paint 1, so the price is 30 plus its own
				// 10 = 40 and swag rises by 5.
				Assert.Equal(40, car.GetPrice(false).count);
				Assert.Equal(swag + 5, car.GetTTX(CarCraftTTXType.SWAG));
				// Paint 1 is already bought, so choosing it again costs nothing, opens no mini
				// bank, and selects it instead of paint 2.
				items[0].OnClickItem();
				Assert.True(items[0].IsSelect);
				Assert.False(items[1].IsSelect);
				Assert.False(IsOpen(WindowId.MiniBank));
				Assert.Equal(0, Count(TypeResources.Money));

				run.Restart();
				car = GameController.UserData.inventoryData.GetCarByPlace(0);
				// Only the paint last applied is saved as applied, while both purchases are saved.
				Assert.Equal(1, car.applyedElemets.Single().id);
				Assert.Equal(new[] { 1, 2 }, car.purchasedElements.Select(e => e.id));

				// the showroom sells it for the customized price
				ToPlace(run, ViewPathType.Shop1);
				Window<ShopOneCarHud>(WindowId.ShopOneCar).IDPressed(0);
				CarPanelButton("SellButton").onClick.Invoke();
				run.Frames(5);
				Window<SellCarWindow>(WindowId.SellCarWindow).SellButtonListener();
				// Money was zero before the sale, so the 60 received is the price with paint 1.
				Assert.Equal(60, Count(TypeResources.Money));
			}
		}

		[Fact]
		public void APaintBoughtForACarInItsCraftSlotGoesWithItToTheShowroom()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				Give(TypeResources.Details, 10);
				CraftInWindows(run);
				SlotItem(run, 0).SkipButtonListener();
				CloseAll(run);
				Take(TypeResources.Money);
				// Exactly 5 money, the price of paint 1, so the purchase leaves zero.
				Give(TypeResources.Money, 5);
				Paints(run)[0].OnClickItem();
				Assert.Equal(0, Count(TypeResources.Money));
				// The purchase is saved on the craft slot's record, not on an inventory car.
				Assert.Equal(1, GameController.UserData.carCraftData.craftData[0].purchasedElements.Single().id);

				Window<CustomizeWindow>(WindowId.CustomizeWindow).CloseButtonListener();
				run.Frames(20, 0.3f);
				SlotItem(run, 0).MoveToGarageistener();
				var car = GameController.UserData.inventoryData.cars.Single();
				Assert.Equal(1, car.applyedElemets.Single().id);
				Assert.Equal(1, car.purchasedElements.Single().id);
				// The car in the showroom keeps paint 1, both applied and bought, and so sells at
				// 60.
				Assert.Equal(60, car.GetPrice(false).count);
			}
		}

		[Fact]
		public void SwitchingShowroomPlacesWhileACarLoadsStillShowsTheChosenPlacesCar()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				GameController.ShopCarsController.AddCarsFromPackage(1);
				GameController.ShopCarsController.AddCarsFromPackage(2);
				ToPlace(run, ViewPathType.Shop1);
				var place = Object.FindObjectOfType<Assets.Scripts.Game.Logic.Shop.CarShopPlace>();
				Assert.NotNull(place.CurrentModel);

				// the player picks place 1, whose car's body is not loaded yet, and back to place 0 before it is; each pick ends with the podium's hide
				var hud = Window<ShopOneCarHud>(WindowId.ShopOneCar);
				// The same order of picks and hides as on the craft podium; the final pick, place
				// 0, has to be the model shown.
				hud.IDPressed(1);
				GameController.ProxyController.ChangeSalonModel();
				hud.IDPressed(0);
				GameController.ProxyController.ChangeSalonModel();
				run.Frames(5);
				Assert.NotNull(place.CurrentModel);
				Assert.Equal("t1carbody1", place.CurrentModel.GetComponent<Assets.Scripts.Game.CarCustomization.CarComponent>().bundle);
			}
		}

		[Fact]
		public void TheShowroomHudHidesItsSellButtonWhileThePlaceHoldsNoCar()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				ToPlace(run, ViewPathType.Shop1);
				Assert.True(WindowManager.Instance.IsOpenUnmodalWindow(WindowId.CarShopHUD));
				// No car is at the showroom yet, so the sell button is hidden.
				Assert.False(CarPanelButton("SellButton").gameObject.activeInHierarchy);

				GameController.ShopCarsController.AddCarsFromPackage(1);
				Window<ShopOneCarHud>(WindowId.ShopOneCar).IDPressed(0);
				// Once a car is added and place 0 is pressed, the sell button shows.
				Assert.True(CarPanelButton("SellButton").gameObject.activeInHierarchy);
				CarPanelButton("SellButton").onClick.Invoke();
				run.Frames(5);
				Window<SellCarWindow>(WindowId.SellCarWindow).SellButtonListener();
				run.Frames(5);
				Assert.Empty(GameController.UserData.inventoryData.cars);
				// After the sale the place is empty again and the button hides.
				Assert.False(CarPanelButton("SellButton").gameObject.activeInHierarchy);
			}
		}

		[Fact]
		public void TheCollectionShowsTheNewCarAndItsRewardPaysOnceOrTwiceForAVideo()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				var collections = GameController.UserData.collections;
				GameController.CarCraftController.MarkCarToCollection(1);
				// Marking car 1 for the collection flags it as new until the collection is viewed.
				Assert.True(collections.IsNewCar(1));
				int money = Count(TypeResources.Money), credits = Count(TypeResources.Credits);

				GameController.instance.ToCollectionPlace();
				run.Frames(20, 0.3f);
				Assert.True(WindowManager.Instance.IsOpenUnmodalWindow(WindowId.CollectionWindow));
				var window = Window<CollectionWindow>(WindowId.CollectionWindow);
				// The null check skips collection items that have no car set.
				var item = window.GetComponentsInChildren<CollectionItem>().First(c => Host.Scenes.Get<Assets.Scripts.Game.Configs.Craft.OneCar>(c, "currentCar")?.ID == 1);
				Assert.False(Host.Scenes.Get<GameObject>(item, "questionLabel").activeSelf);
				Assert.True(Host.Scenes.Get<Component>(window, "carInfo").gameObject.activeSelf);
				// Viewing the collection cleared car 1's new flag.
				Assert.False(collections.IsNewCar(1));

				// the first award: the plain reward
				var progress = window.GetComponentInChildren<ProgressCollection>();
				progress.GetRewardListener();
				run.Frames(5);
				Assert.True(IsOpen(WindowId.NewCarWindow));
				// The plain first reward pays 50 money and marks award 1 as taken.
				Window<NewCarWindow>(WindowId.NewCarWindow).GetReward();
				run.Frames(5);
				Assert.Equal(money + 50, Count(TypeResources.Money));
				Assert.True(collections.CheckGetAward(1));

				// the second, for a finished video: the video multiple
				GameController.CarCraftController.MarkCarToCollection(2);
				GameController.CarCraftController.MarkCarToCollection(3);
				// Cars 2 and 3 are marked first, then Init refreshes the progress bar so its
				// second reward can be claimed.
				progress.Init();
				progress.GetRewardListener();
				run.Frames(5);
				Advertisement.SetReady("rewardedVideo", true);
				Advertisement.SetShowResult(ShowResult.Finished);
				try
				{
					Window<NewCarWindow>(WindowId.NewCarWindow).GetVideoReward();
				}
				finally
				{
					Advertisement.SetReady("rewardedVideo", false);
				}
				run.Frames(5);
				// The reward taken with a finished video pays 10 credits, and money stays where
				// the first reward left it.
				Assert.Equal(credits + 10, Count(TypeResources.Credits));
				Assert.Equal(money + 50, Count(TypeResources.Money));

				// After the restart award 2 still reads as taken and the credits are not paid
				// again.
				run.Restart();
				Assert.True(GameController.UserData.collections.CheckGetAward(2));
				Assert.Equal(credits + 10, Count(TypeResources.Credits));
			}
		}
	}
}
