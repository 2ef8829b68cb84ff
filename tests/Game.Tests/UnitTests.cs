/*
 * Tests that drive the running game as a player would, checking the hiring, upgrading and saving
 * of units, managers and decor, and units' offline output. Each test builds a GameRun, taps named
 * garage objects through the input controller and waits for the expected window to come to the
 * top. It then presses that window's buttons and asserts on the resources and the static
 * controllers under GameController. Many tests finish with a Restart to show that the state was
 * saved. The helpers read WindowManager and GameController, so every check sees whatever the last
 * tap or close left behind.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// units (workers), managers and decor, from the tap on their place in the garage
	public class UnitTests
	{
		/// <summary>
		/// Money, Details and Top are read afresh on each use, so each assert sees the current
		/// value, not a copy taken earlier.
		/// </summary>
		static int Money { get { return GameController.ResourceController.GetResource(TypeResources.Money); } }
		static int Details { get { return GameController.ResourceController.GetResource(TypeResources.Details); } }
		/// <summary>
		/// Top can be null when no window is open; Close relies on one being open.
		/// </summary>
		static BaseWindow Top { get { return WindowManager.Instance.GetOpenWindow(); } }

		/// <summary>
		/// Skips the tutorial and clears the daily bonus so that each test starts at a garage with
		/// no window in the way.
		/// </summary>
		static GameRun Start()
		{
			var run = new GameRun();
			run.SkipTutorial();
			CloseDailyBonus(run);
			return run;
		}

		static void CloseDailyBonus(GameRun run)
		{
			// The bonus window may never show, so the wait can end without it, and the close
			// happens only if it is on top.
			run.Until(() => Top is DailyBonusWindow, 20);
			if (Top is DailyBonusWindow) WindowManager.Instance.Close(WindowId.DailyBonus);
			run.Frames(3);
		}

		// a tap on a 3D place of the garage, as InputController raises it
		static void Tap(GameRun run, string place)
		{
			// GameObject.Find matches the object's name; a missing or inactive place makes this
			// throw rather than fail an assert.
			GameController.InputController.TutorialSceneClickSimulate(GameObject.Find(place).GetComponent<Collider>());
			run.Frames(3);
		}

		static T Opened<T>(GameRun run) where T : BaseWindow
		{
			// Fails the test with the window's type name if it is not on top within the wait, so
			// every later cast is safe.
			Assert.True(run.Until(() => Top is T, 50), typeof(T).Name + " did not open");
			return (T)Top;
		}

		static void Close(GameRun run)
		{
			WindowManager.Instance.Close(Top.WindowId);
			run.Frames(5);
		}

		// the unit store's preview panels, one per unit of the config
		static List<UnitPreviewPanel> Panels(UnitStoreWindow store)
		{
			var grid = Host.Scenes.Get<RectTransform>(store, "Grid");
			// Grid children without a UnitPreviewPanel, or inactive ones, are left out, so only
			// the offered units count.
			return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<UnitPreviewPanel>())
				.Where(p => p != null && p.gameObject.activeSelf).ToList();
		}

		// the model of the unit working at the first workplace
		static GameObject UnitModel()
		{
			return Host.Scenes.Get<GameObject>(GameObject.Find("UnitWorkplace 0").GetComponent<UnitWorkplace>(), "unitModel");
		}

		// the unit's panel in the store that a tap on the first workplace opens
		static UnitPreviewPanel Panel(GameRun run, int unitId)
		{
			Tap(run, "UnitWorkplace 0");
			// First throws if the store offers no panel for that unit id.
			return Panels(Opened<UnitStoreWindow>(run)).First(p => p.UnitId == unitId);
		}

		static void Hire(GameRun run, int unitId)
		{
			Panel(run, unitId).TapOnHireButton();
			run.Frames(5);
		}

		[Fact]
		public void HiringAUnitFromTheWorkplaceIsFreeTheFirstTimeProducesDetailsAndIsSaved()
		{
			using (var run = Start())
			{
				Tap(run, "UnitWorkplace 0");
				var store = Opened<UnitStoreWindow>(run);
				// Sorted before the compare, so the panels' order in the grid does not matter.
				Assert.Equal(new[] { 1, 2, 3 }, Panels(store).Select(p => p.UnitId).OrderBy(i => i));

				int money = Money;
				Panels(store).First(p => p.UnitId == 1).TapOnHireButton();
				run.Frames(5);
				Assert.IsType<CongratulationWindow>(Opened<CongratulationWindow>(run));
				Assert.True(GameController.UnitController.IsUnitHired(1));
				// Money is unchanged: the first hire costs nothing.
				Assert.Equal(money, Money);
				// The unit takes workplace 0, the place that was tapped.
				Assert.Equal(0, GameController.UnitController.HiredUnits.Single().workplaceID);
				Assert.NotNull(UnitModel());

				// the unit works on its timer (2 s of the clock): details come without a tap
				int details = Details;
				// The sleep lets real clock time pass. If all 200 checks run, about 4 s go by,
				// twice the 2 s timer.
				Assert.True(run.Until(() => { Thread.Sleep(20); return Details > details; }, 200), "the unit produced nothing");

				// After the reload, the hire, its workplace and its model all come back from the
				// save.
				run.Restart();
				Assert.True(GameController.UnitController.IsUnitHired(1));
				Assert.Equal(0, GameController.UnitController.HiredUnits.Single().workplaceID);
				Assert.NotNull(UnitModel());
			}
		}

		[Fact]
		public void WhileTheTutorialRunsTheHiresItsDataNamesAreFree()
		{
			using (var run = new GameRun())
			{
				// The tutorial is not skipped here, so the test first waits for it to start.
				Assert.True(run.Until(() => GameController.TutorialController.isTutorStarted, 40));
				GameController.ResourceController.SetResource(TypeResources.Money, 100);
				Hire(run, 3);
				Assert.True(GameController.UnitController.IsUnitHired(3));
				// Unit 3 is charged even in the tutorial: 100 - 85 = 15.
				Assert.Equal(85, Money);
				Close(run);
				Hire(run, 1);
				Assert.True(GameController.UnitController.IsUnitHired(1));
				// Unit 1 is hired next and charges nothing, so money stays at 85.
				Assert.Equal(85, Money);
				Close(run);

				Tap(run, "ManagerPlace");
				Host.Scenes.Get<List<OneManagerPrefab>>(Opened<ManagersWindow>(run), "managerPrefabs")[0].OnBuyButtonClick();
				run.Frames(3);
				Assert.Equal(1, GameController.ManagerController.CurrentManagerID);
				// Manager 1 is also free, and the tutorial is still running afterwards.
				Assert.Equal(85, Money);
				Assert.True(GameController.TutorialController.isTutorStarted);
			}
		}

		[Fact]
		public void HiringPaysTheConfigPriceAndAsksForMoneyOrAFreeWorkplace()
		{
			using (var run = Start())
			{
				Hire(run, 1);
				Close(run);

				// the second hire is paid
				GameController.ResourceController.SetResource(TypeResources.Money, 5);
				// With 5 money the hire fails and the mini bank opens instead.
				Hire(run, 3);
				Assert.False(GameController.UnitController.IsUnitHired(3));
				Assert.IsType<MiniBank>(Opened<MiniBank>(run));
				Close(run);
				GameController.ResourceController.SetResource(TypeResources.Money, 100);
				Hire(run, 3);
				Assert.True(GameController.UnitController.IsUnitHired(3));
				// Unit 3 costs 15 here too: 100 - 85.
				Assert.Equal(85, Money);
				Close(run);

				// both workplaces of the garage are taken: the locked one and a hire say so
				Tap(run, "UnitWorkplace 2");
				Assert.Equal("NO_FREE_UNIT_WORKPLACES_LOCATION", Host.Scenes.Get<MessageBoxWindowData>(Opened<MessageBox>(run), "messageBoxData").bodyKey);
				Close(run);
				// A direct hire of unit 2 that asks for workplace -1 gets the same message box and
				// takes no money.
				GameController.UnitController.HireUnitOnWorkplace(2, -1);
				run.Frames(3);
				Assert.Equal("NO_FREE_UNIT_WORKPLACES_LOCATION", Host.Scenes.Get<MessageBoxWindowData>(Opened<MessageBox>(run), "messageBoxData").bodyKey);
				Assert.False(GameController.UnitController.IsUnitHired(2));
				Assert.Equal(85, Money);
			}
		}

		[Fact]
		public void UpgradingUnitsPaysAndRaisesTheirOutputAndSpeedOneOrAllAtOnce()
		{
			using (var run = Start())
			{
				Hire(run, 1);
				Close(run);
				var unit = GameController.UnitController.GetUnitById(1);
				Assert.Equal(1, unit.ResourceProduceCount);
				// At level 1 the unit makes 1 detail every 2 s.
				Assert.Equal(2, unit.ResourceProduceTime);

				Host.Scenes.Get<GradeComponent>(Panel(run, 1), "gradeButton").OnButtonClick();
				run.Frames(3);
				Assert.Equal(30, Money);
				Assert.Equal(2, unit.UnitData.resourceLevel);
				Assert.Equal(2, unit.ResourceProduceCount);
				// At level 2 it makes 2 details every 1 s.
				Assert.Equal(1, unit.ResourceProduceTime);
				Close(run);

				// the money button upgrades every hired unit it can pay for, then sends to the mini bank
				Hire(run, 3);
				Close(run);
				// Ten is too little to raise unit 3, which stays at level 1 while the mini bank
				// opens.
				GameController.ResourceController.SetResource(TypeResources.Money, 10);
				Tap(run, "UnitWorkplace 0");
				var upgradeAll = Host.Scenes.Get<MoneyButton>(Opened<UnitStoreWindow>(run), "upgradeAllUnitsButton");
				Host.Scenes.Get<PointerClickListener>(upgradeAll, "clickListener").OnPointerClick(null);
				Assert.IsType<MiniBank>(Opened<MiniBank>(run));
				Assert.Equal(1, GameController.UnitController.GetUnitById(3).UnitData.resourceLevel);
				Close(run);
				GameController.ResourceController.SetResource(TypeResources.Money, 100);
				Tap(run, "UnitWorkplace 0");
				// The button taken from the first opening of the store is clicked again after the
				// store is reopened.
				Host.Scenes.Get<PointerClickListener>(upgradeAll, "clickListener").OnPointerClick(null);
				run.Frames(3);
				// The upgrade takes 20: 100 - 80.
				Assert.Equal(80, Money);
				Assert.Equal(2, GameController.UnitController.GetUnitById(3).UnitData.resourceLevel);

				run.Restart();
				// The raised output and speed of both units survive the reload.
				Assert.Equal(2, GameController.UnitController.GetUnitById(1).ResourceProduceCount);
				Assert.Equal(1, GameController.UnitController.GetUnitById(3).ResourceProduceTime);
			}
		}

		[Fact]
		public void OfflineProductionIsCappedByTheConfigOfferedInABoxAndAddedOnOk()
		{
			using (var run = Start())
			{
				Hire(run, 1);
				Close(run);
				// the game stays closed for 1000 s: 500 details of work, capped at 100 (+-10% by chance)
				GameController.UnitController.GetUnitById(1).UnitData.currentBillingTime -= 1000;
				run.Restart();
				// the box waits for no other window: the player closes what the start opened
				Assert.True(run.Until(() =>
				{
					// Every window other than the message box is closed on each check until the
					// box comes up.
					if (Top != null && !(Top is MessageBox)) WindowManager.Instance.Close(Top.WindowId);
					return Top is MessageBox;
				}, 200));
				var box = (MessageBox)Top;
				var reward = Host.Scenes.Get<MessageBoxWindowData>(box, "messageBoxData").reward.count;
				// The offered count must lie within 10 of the cap of 100.
				Assert.InRange(reward, 90, 110);
				Assert.Equal("Your workers produced details:", Host.Scenes.Get<UILocale>(box, "body").CachedText.text);
				Assert.Equal(reward.ToString(), Host.Scenes.Get<Component>(box, "rewardResource").GetComponentInChildren<UILocale>().CachedText.text);
				int details = Details;
				box.OnOKClick();
				run.Frames(5);
				// Only the OK click adds the offered details.
				Assert.Equal(details + reward, Details);
			}
		}

		[Fact]
		public void TheAutotestHiresAUnitAndChecksTheHire()
		{
			using (var run = Start())
			{
				// The TEST key, read after the restart, picks the units scenario for the autotest.
				PlayerPrefs.SetString("TEST", "units");
				run.Restart();
				var autotest = GameObject.Find("Autotest").GetComponent<Assets.Scripts.Game.AutotestTEST.AutotestController>();
				// The autotest is finished once its element list is empty.
				Assert.True(run.Until(() => Host.Scenes.Get<Assets.Scripts.Game.AutotestTEST.AutoTest>(autotest, "autoTest").elements.Count == 0, 200));
				Assert.True(GameController.UnitController.IsUnitHired(1));
				// An empty error string means no step of the autotest failed.
				Assert.Equal("", Host.Scenes.Get<string>(autotest, "error"));

				// a HireUnit step that names the taken workplace: the new unit's model replaces the old one, taps included
				var workplace = GameObject.Find("UnitWorkplace 0").GetComponent<UnitWorkplace>();
				int taps = Host.Scenes.Get<List<Collider>>(workplace, "tapAreaColliders").Count;
				var first = UnitModel();
				// The params give unit 3 and workplace 0, which unit 1 already holds.
				new Assets.Scripts.Game.AutotestTEST.HireUnit().TEST(new Assets.Scripts.Game.AutotestTEST.OneAutoTestElement { floatParams = { 3, 0 } }, autotest);
				run.Frames(5);
				Assert.NotEqual(first, UnitModel());
				Assert.False(first.activeInHierarchy);
				// The tap colliders keep their count: the old model's colliders are swapped out,
				// not added to.
				Assert.Equal(taps, Host.Scenes.Get<List<Collider>>(workplace, "tapAreaColliders").Count);
			}
		}

		[Fact]
		public void ManagersAreHiredAndFiredFromTheManagerPlaceAndChangeTheShowroomPrices()
		{
			using (var run = Start())
			{
				// Adds car 1 with empty customization lists so that the test has a price to watch.
				GameController.UserData.inventoryData.AddCar(1, new List<Assets.Scripts.Game.CarCustomization.CanCustomizeElement>(), new List<Assets.Scripts.Game.CarCustomization.CanCustomizeElement>());
				var car = GameController.UserData.inventoryData.cars.Last();
				int price = car.GetPrice(false).count;
				// With no manager hired, the price with and without the modifier is the same.
				Assert.Equal(price, car.GetPrice().count);

				Tap(run, "ManagerPlace");
				var window = Opened<ManagersWindow>(run);
				var managers = Host.Scenes.Get<List<OneManagerPrefab>>(window, "managerPrefabs");
				Assert.Equal(2, managers.Count);

				// the first hire is free
				int money = Money;
				managers[0].OnBuyButtonClick();
				run.Frames(3);
				Assert.Equal(1, GameController.ManagerController.CurrentManagerID);
				Assert.Equal(money, Money);
				// Manager 1 adds 10%, rounded up: a price of 95 becomes 105.
				Assert.Equal(Mathf.CeilToInt(price * 1.1f), car.GetPrice().count);
				Assert.IsType<CongratulationWindow>(Opened<CongratulationWindow>(run));
				Assert.NotNull(Host.Scenes.Get<GameObject>(GameObject.Find("ManagerPlace").GetComponent<ManagerPlace>(), "currentModel"));
				Close(run);

				// the second costs its price, after the box that fires the first
				GameController.ResourceController.SetResource(TypeResources.Money, 40);
				// Forty is less than manager 2's price, so the mini bank opens.
				managers[1].OnBuyButtonClick();
				Assert.IsType<MiniBank>(Opened<MiniBank>(run));
				Close(run);
				GameController.ResourceController.SetResource(TypeResources.Money, 200);
				managers[1].OnBuyButtonClick();
				var box = Opened<MessageBox>(run);
				// The box asks for the first manager to be fired, and manager 1 stays until its
				// money button is pressed.
				Assert.Equal(1, GameController.ManagerController.CurrentManagerID);
				box.OnMoneyClick();
				run.Frames(5);
				Assert.Equal(2, GameController.ManagerController.CurrentManagerID);
				// Manager 2 costs 50: 200 - 150.
				Assert.Equal(150, Money);
				// Manager 2 raises the price by 20%.
				Assert.Equal(Mathf.CeilToInt(price * 1.2f), car.GetPrice().count);

				// grading the manager raises the modifier for its price
				Tap(run, "ManagerPlace");
				managers[1].OnGradeButtonClick();
				run.Frames(3);
				// The grade costs 60 (150 - 90) and lifts manager 2's modifier to 30%.
				Assert.Equal(90, Money);
				Assert.Equal(Mathf.CeilToInt(price * 1.3f), car.GetPrice().count);

				// the fired manager comes back for nothing
				managers[0].OnBuyButtonClick();
				Opened<MessageBox>(run).OnMoneyClick();
				run.Frames(5);
				Assert.Equal(1, GameController.ManagerController.CurrentManagerID);
				// Taking manager 1 back charges nothing and leaves the money at 90.
				Assert.Equal(90, Money);

				run.Restart();
				Assert.Equal(1, GameController.ManagerController.CurrentManagerID);
				// Manager 2's grade is saved even though it is not the current manager.
				Assert.Equal(2, GameController.UserData.managers.managersData.First(m => m.ID == 2).levelPriceModifier);
				// Only the current manager's modifier applies, so the price is back to plus 10%.
				Assert.Equal(Mathf.CeilToInt(price * 1.1f), GameController.UserData.inventoryData.cars.Last().GetPrice().count);
			}
		}

		[Fact]
		public void DecorIsBoughtFromTheDecorPlaceAppliesItsModifierAndStaysAfterARestart()
		{
			using (var run = Start())
			{
				// Details per tap before any decor, as a base for the change the purchase makes.
				int perTap = GameController.Player.DetailGrade.GetValue();
				Tap(run, "DecorPlace");
				var store = Opened<DecorStoreWindow>(run);
				var items = Host.Scenes.Get<List<Button>>(store, "items");
				Assert.Single(items);
				// The shown name is the English text of the decor's locale key.
				Assert.Equal("Garage flag", items[0].GetComponentInChildren<UILocale>().CachedText.text);

				GameController.ResourceController.SetResource(TypeResources.Money, 5);
				// Five is too little, so the click opens the mini bank and nothing is bought.
				items[0].onClick.Invoke();
				run.Frames(3);
				Assert.IsType<MiniBank>(Opened<MiniBank>(run));
				Assert.False(GameController.DecorController.IsDecorPurchased(1));
				Close(run);

				GameController.ResourceController.SetResource(TypeResources.Money, 30);
				Tap(run, "DecorPlace");
				Host.Scenes.Get<List<Button>>(Opened<DecorStoreWindow>(run), "items")[0].onClick.Invoke();
				run.Frames(5);
				// The flag costs 10: 30 - 20.
				Assert.Equal(20, Money);
				Assert.True(GameController.DecorController.IsDecorPlacedOnScene(1));
				// The bought decor adds one detail per tap.
				Assert.Equal(perTap + 1, GameController.Player.DetailGrade.GetValue());
				Assert.NotNull(Object.FindObjectOfType<DecorItem>());

				run.Restart();
				// Extra frames after the reload give the saved decor time to be placed before the
				// checks.
				run.Frames(5);
				Assert.True(GameController.DecorController.IsDecorPurchased(1));
				Assert.NotNull(Object.FindObjectOfType<DecorItem>());
				Assert.Equal(perTap + 1, GameController.Player.DetailGrade.GetValue());
			}
		}
	}
}
