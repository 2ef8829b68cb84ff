/*
 * Each test boots the game with a fresh GameRun, skips the tutorial, then acts the way a player
 * does: it taps the main button, clicks HUD and window buttons, or calls the controllers directly.
 * It then steps frames and checks the resource counts, grade levels and which window is open.
 * Timed behaviour is tested by moving a clock mark such as nextTime or timeToEnd back from
 * GameController.CurrentUnixTime instead of waiting. Most tests finish with run.Restart to show
 * that the changed state was saved and loaded again. The helpers look up controllers and scene
 * objects again on every call, so they always see the objects loaded after a restart.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.Logic.PowerUps;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.BottomPanel;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.BossWindow;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.WindowData;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Every test makes its own GameRun inside a using block, so no game state is shared from one
	/// test to the next.
	/// </summary>
	public class PlayerTests
	{
		/// <summary>
		/// This reads GameController.ResourceController on each call rather than keeping a
		/// reference, so after run.Restart it reads the reloaded wallet.
		/// </summary>
		static int Count(TypeResources type) { return GameController.ResourceController.GetResource(type); }
		/// <summary>
		/// The lookup runs on each call, so after a restart it returns the reloaded power-up and
		/// not one kept from before.
		/// </summary>
		static IPowerUp PowerUp(PowerUpType type) { return GameController.PowerUpsController.GetPowerUpByType(type); }

		// the main button of the tap window (open on the player's view), as the autotest ClickOnMainButton finds it
		static TapnHoldButton MainButton()
		{
			// Unity's FindObjectOfType skips inactive objects, so this returns null while the tap
			// window is off screen, as asserted when the camera is at the showroom.
			return Object.FindObjectOfType<TapnHoldButton>();
		}

		/// <summary>
		/// Down and up happen with no frame stepped between them, so the game sees a tap and not a
		/// hold.
		/// </summary>
		static void Tap(TapnHoldButton button)
		{
			button.OnTapButtonDown();
			button.OnTapButtonUp();
		}

		[Fact]
		public void TappingTheMainButtonGivesDetailsMoreUnderTapBoostAndFastTapsDropABodyIntoTheInventory()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				// the tap window is on the player's view: it goes with the camera to the showroom and comes back
				var views = Object.FindObjectsOfType<AnimatorItem>();
				views.First(v => v.Type == ViewPathType.Shop1).OnClick();
				// The 20 frames give the camera move time to finish before the button is looked
				// for.
				run.Frames(20);
				Assert.Null(MainButton());
				views.First(v => v.Type == ViewPathType.ToPlayer).OnClick();
				run.Frames(20);
				var button = MainButton();
				int details = Count(TypeResources.Details);

				Tap(button);
				Assert.Equal(details + 1, Count(TypeResources.Details));

				// TapBoost: 1 * multiplier 2 + increment 1
				Hud(PowerUpType.TapBoost).OnClick();
				Tap(button);
				// The first tap gave 1 detail and the boosted tap gave 1 × 2 + 1 = 3, so the total
				// is 4 more than at the start.
				Assert.Equal(details + 4, Count(TypeResources.Details));

				// tapping 10 times a second for over a second drops the body detail of the config
				int bodies = GameController.Inventory.GetCountDetails(1, CustomResourceType.Body);
				// Fifteen taps with a 0.1 s frame after each make 1.5 s at 10 taps a second. That
				// is past the one-second mark, and the only check is that the body count rose.
				for (int i = 0; i < 15; i++)
				{
					Tap(button);
					run.Frames(1, 0.1f);
				}
				Assert.True(GameController.Inventory.GetCountDetails(1, CustomResourceType.Body) > bodies);

				// holding the button with PressHold active keeps producing, 1 detail a second after a 1 s press
				Hud(PowerUpType.PressHold).OnClick();
				details = Count(TypeResources.Details);
				button.OnTapButtonDown();
				// Fourteen frames of 0.25 s hold the button down for 3.5 s, and the assertion
				// expects 3 details from that hold.
				run.Frames(14, 0.25f);
				button.OnTapButtonUp();
				Assert.Equal(details + 3, Count(TypeResources.Details));

				int total = Count(TypeResources.Details);
				// The restart shows that the detail total was saved.
				run.Restart();
				Assert.Equal(total, Count(TypeResources.Details));
			}
		}

		[Fact]
		public void PlayerWindowGradesArePaidRaiseTheValuesAndAreSavedAndWithoutMoneyTheMiniBankOpens()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				// The 50 money is enough for the 30 grade but not for a further 40 one.
				GameController.ResourceController.SetResource(TypeResources.Money, 50);
				TapOnPlayer(run);
				var window = WindowManager.Instance.GetWindow(WindowId.PlayerWindow);
				var details = Scenes.Get<GradeComponent>(window, "detailsReplacer");
				var player = GameController.Player;

				details.OnButtonClick();   // the first player grade is free
				Assert.Equal(2, player.DetailGrade.GetLevel());
				Assert.Equal(50, Count(TypeResources.Money));
				details.OnButtonClick();   // 30
				Assert.Equal(3, player.DetailGrade.GetLevel());
				Assert.Equal(3, player.DetailGrade.GetValue());
				Assert.Equal(20, Count(TypeResources.Money));

				// There are 20 left against a cost of 40, so the level stays at 3. The mini bank
				// opens, and its data names the grade that asked for money.
				details.OnButtonClick();   // 40: the mini bank opens instead
				run.Frames(2);
				Assert.Equal(3, player.DetailGrade.GetLevel());
				Assert.Equal(WindowId.MiniBank, WindowManager.Instance.GetOpenWindow().WindowId);
				Assert.Equal("PlayerDetailsGrade", ((MiniBankData)WindowManager.Instance.GetOpenWindow().WindowData).place);
				WindowManager.Instance.GetOpenWindow().Close();

				// 20 + 10 = 30 pays exactly for the garage capacity grade and leaves 0.
				GameController.ResourceController.AddResource(TypeResources.Money, 10);
				Scenes.Get<GradeComponent>(window, "garageReplacer").OnButtonClick();   // 30
				Assert.Equal(2, GameController.UserData.carShop.currentCapacityGrade);
				Assert.Equal(0, Count(TypeResources.Money));

				run.Restart();
				Assert.Equal(3, GameController.Player.DetailGrade.GetLevel());
				Assert.Equal(2, GameController.UserData.carShop.currentCapacityGrade);
				Assert.Equal(0, Count(TypeResources.Money));
			}
		}

		[Fact]
		public void TopCountersShowTheWalletAndTheirPlusOpensTheBankOnThatResource()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				// The counter is picked by reading its private type field through Scenes.Get.
				// First throws if no counter has the type Money.
				var counter = Object.FindObjectsOfType<TopCounter>().First(c => Scenes.Get<TypeResources>(c, "type") == TypeResources.Money);
				GameController.ResourceController.SetResource(TypeResources.Money, 5);
				GameController.ResourceController.AddResource(TypeResources.Money, 7);
				// These frames let the label catch up with 5 + 7 = 12.
				run.Frames(3);
				Assert.Equal("12", Text(counter, "counterLabel"));

				counter.OnAddButtonClick();
				run.Frames(2);
				var bank = WindowManager.Instance.GetOpenWindow();
				Assert.Equal(WindowId.BankWindow, bank.WindowId);
				Assert.Equal(TypeResources.Money, ((BankWindowData)bank.WindowData).Type);
			}
		}

		[Fact]
		public void TheWalletPaysOnlyWhatItHoldsAndFuelRegeneratesByItsCooldownUpToItsMaximumAndIsSaved()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				var wallet = GameController.ResourceController;
				wallet.SetResource(TypeResources.Money, 10);
				// Asking for 11 against 10 is refused. The later use of 4 goes through and leaves
				// 6.
				Assert.False(wallet.CanUseResource(new UseResource { type = TypeResources.Money, count = 11 }));
				wallet.UseResource(TypeResources.Money, 4);
				Assert.Equal(6, Count(TypeResources.Money));

				// Energy: +1 every 2 s up to 5; the test moves its clock mark back instead of waiting
				var fuel = wallet.GetTimeModel(TypeResources.Energy);
				wallet.SetResource(TypeResources.Energy, 0);
				// With +1 every 2 s, a mark moved 4 s back gives 2 energy in one frame. The
				// positive GetTime shows that the next tick is still pending.
				fuel.nextTime = GameController.CurrentUnixTime - 4;
				run.Frames(1);
				Assert.Equal(2, Count(TypeResources.Energy));
				Assert.True(fuel.GetTime() > 0);
				// Moving the mark 100 s back would be worth 50 units, but regeneration stops at
				// the maximum of 5.
				fuel.nextTime = GameController.CurrentUnixTime - 100;
				run.Frames(1);
				Assert.Equal(5, Count(TypeResources.Energy));
				Assert.True(fuel.IsFull());
				wallet.AddResource(TypeResources.Energy, 3);   // a reward may go over the maximum (overcap)
				run.Frames(1);
				Assert.Equal(8, Count(TypeResources.Energy));

				run.Restart();
				Assert.Equal(6, Count(TypeResources.Money));
				Assert.Equal(8, Count(TypeResources.Energy));
				// The restart replaced the controller, so the wallet is fetched again before it is
				// used.
				wallet = GameController.ResourceController;
				wallet.UseResource(TypeResources.Energy, 8);
				// Starting from 8 − 8 = 0, a mark moved 2 s back regenerates exactly one unit.
				wallet.GetTimeModel(TypeResources.Energy).nextTime = GameController.CurrentUnixTime - 2;
				run.Frames(1);
				Assert.Equal(1, Count(TypeResources.Energy));
			}
		}

		static PowerUpUIController Hud(PowerUpType type)
		{
			// The button is matched by its private type field. First throws if no HUD button has
			// that power-up.
			return Object.FindObjectsOfType<PowerUpUIController>().First(c => Scenes.Get<PowerUpType>(c, "type") == type);
		}

		// a tap on the player in the garage, as InputController raises it: the player window opens
		static void TapOnPlayer(GameRun run)
		{
			// The player's collider is fed to InputController's click simulation, and the window
			// is asserted open so that callers can use it straight away.
			GameController.InputController.TutorialSceneClickSimulate(GameObject.FindWithTag(Constants.Tags.PLAYER).GetComponent<Collider>());
			run.Frames(2);
			Assert.True(WindowManager.Instance.IsWindowOpen(WindowId.PlayerWindow));
		}

		static string Text(Component owner, string field)
		{
			// The named field is read as a Component, and the text comes from the Text component
			// on the same object.
			return Scenes.Get<Component>(owner, field).GetComponent<Text>().text;
		}

		[Fact]
		public void APowerUpButtonActivatesItForItsWorkingTimeThenItCoolsDownAndGradingItUpPays()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				var hud = Hud(PowerUpType.AutoProduce);
				var autoProduce = PowerUp(PowerUpType.AutoProduce);
				var data = GameController.UserData.powerUpsData.autoProduceData;
				run.Frames(1);
				Assert.Equal("Ready", Text(hud, "textStatus"));

				hud.OnClick();
				run.Frames(1);
				Assert.True(autoProduce.IsActive());
				// The range allows for the frame that has passed since activation.
				Assert.InRange(autoProduce.TimeToEnd(), 4, 5);
				Assert.StartsWith("Works 00:00:0", Text(hud, "textStatus"));

				// it produces every second while it works (the test moves the clock marks instead of waiting)
				int details = Count(TypeResources.Details);
				// Setting the next-production mark to now makes the next frame produce a single
				// detail.
				data.timeToNextProduce = GameController.CurrentUnixTime;
				run.Frames(1);
				Assert.Equal(details + 1, Count(TypeResources.Details));

				// then it stops and cools down 3 s: the button does nothing meanwhile
				data.timeToEnd = GameController.CurrentUnixTime - 1;
				run.Frames(1);
				Assert.False(autoProduce.IsActive());
				// During the cooldown the click is ignored and the power-up stays inactive.
				hud.OnClick();
				Assert.False(autoProduce.IsActive());
				Assert.StartsWith("Ready in 00:00:0", Text(hud, "textStatus"));
				// Setting the activation mark to now ends the cooldown, and the status goes back
				// to Ready.
				data.timeToActivate = GameController.CurrentUnixTime;
				run.Frames(1);
				Assert.Equal("Ready", Text(hud, "textStatus"));

				// grading up: 50 money for level 2, which works 2 s longer
				var grade = Scenes.Get<Button>(Object.FindObjectsOfType<PowerUpUIDescriptionSmall>().First(d => d.name.EndsWith("AutoProduce")), "gradeUpButton");
				// 49 money is one short of the 50 cost, so the click leaves the level at 1.
				GameController.ResourceController.SetResource(TypeResources.Money, 49);
				grade.onClick.Invoke();
				Assert.Equal(1, autoProduce.GetLevel());
				GameController.ResourceController.AddResource(TypeResources.Money, 1);
				grade.onClick.Invoke();
				Assert.Equal(2, autoProduce.GetLevel());
				Assert.Equal(0, Count(TypeResources.Money));
				hud.OnClick();
				// Level 2 works for 2 s longer, so the new run ends 6 to 7 s away.
				Assert.InRange(autoProduce.TimeToEnd(), 6, 7);

				run.Restart();
				Assert.Equal(2, PowerUp(PowerUpType.AutoProduce).GetLevel());
				// It was activated just before the restart, so it is still active after the
				// reload.
				Assert.True(PowerUp(PowerUpType.AutoProduce).IsActive());
			}
		}

		[Fact]
		public void AutoProduceKeepsProducingWhileTheGameIsClosed()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				Hud(PowerUpType.AutoProduce).OnClick();
				// closed 3.5 s after its last detail, the power-up ending 1 s ago: 3 details made meanwhile
				var data = GameController.UserData.powerUpsData.autoProduceData;
				// Producing one detail a second from this mark, the moments 3.5, 2.5 and 1.5 s ago
				// come before the end 1 s ago, and the moment 0.5 s ago does not. This matches the
				// three details asserted after the restart.
				data.timeToNextProduce = GameController.CurrentUnixTime - 3.5;
				data.timeToEnd = GameController.CurrentUnixTime - 1;
				// The fields were written directly, and the test relies on Invalidate so that
				// these moved marks are saved and read back on restart.
				data.Invalidate();
				int details = Count(TypeResources.Details);

				run.Restart();
				Assert.Equal(details + 3, Count(TypeResources.Details));
				Assert.False(PowerUp(PowerUpType.AutoProduce).IsActive());
			}
		}

		[Fact]
		public void OnceOnlyBoostGivesItsDetailsOnceThenCoolsDownAndPowerUpDataIsSavedOnlyWhenChanged()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				var boost = PowerUp(PowerUpType.OnceOnlyBoost);
				int details = Count(TypeResources.Details);
				Hud(PowerUpType.OnceOnlyBoost).OnClick();
				// The second click lands in the cooldown and adds nothing, so the total rises by
				// 10 only once.
				Hud(PowerUpType.OnceOnlyBoost).OnClick();
				Assert.Equal(details + 10, Count(TypeResources.Details));
				Assert.False(boost.IsActive());
				Assert.InRange(boost.TimeToActive(), 2, 3);

				// The boost changed the power-up data, so it is flagged for saving, and
				// SaveChangedData clears the flag.
				Assert.True(GameController.UserData.powerUpsData.NeedSave());
				GameController.UserData.SaveChangedData();
				Assert.False(GameController.UserData.powerUpsData.NeedSave());
			}
		}

		[Fact]
		public void TheGarageLevelIsPaidReloadsTheGarageCongratulatesAndUnlocksNewGrades()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				var player = GameController.Player;
				// Two forced grade-ups bring the details grade to level 3. The next level, 4, is
				// the one locked behind garage level 2.
				player.GradeUp(true);
				player.GradeUp(true);
				var locks = GameController.ConfigManager.PlayerSettings.details.GetByGradeLevel(4).locks;
				Assert.False(GameController.GradeController.IsUnlock(locks[0]));   // details per tap 4 needs garage level 2

				// the grade item of the left side panel opens the garage level window
				Scenes.Get<BossWindowItem>(WindowManager.Instance.GetWindow(WindowId.LeftBossWindow), "gradeItem").OnPointerClick(null);
				run.Frames(2);
				Assert.Equal(WindowId.UpgradeLocation, WindowManager.Instance.GetOpenWindow().WindowId);
				var window = WindowManager.Instance.GetWindow(WindowId.UpgradeLocation);
				var grade = Scenes.Get<GradeComponent>(window, "GradeButton");
				// The grade button stays hidden while a requirement of the garage level is unmet.
				Assert.False(Scenes.Get<Button>(grade, "gradeButton").gameObject.activeSelf);

				// level 2 needs the workers capacity level 2: the row with a money button raises it, short of money the mini bank opens
				System.Func<PointerClickListener> raise = () => window.GetComponentsInChildren<GradeLocationItem>()
					.Select(r => Scenes.Get<MoneyButton>(r, "gradeButton")).Single(b => b.gameObject.activeSelf).GetComponentInChildren<PointerClickListener>();
				// The money button is looked up again on each call, and Single requires exactly
				// one active button among the rows. 19 money is one short of its price of 20.
				GameController.ResourceController.SetResource(TypeResources.Money, 19);
				raise().OnPointerClick(null);
				run.Frames(2);
				Assert.Equal(WindowId.MiniBank, WindowManager.Instance.GetOpenWindow().WindowId);
				WindowManager.Instance.GetOpenWindow().Close();
				run.Frames(2);
				GameController.ResourceController.SetResource(TypeResources.Money, 20);
				raise().OnPointerClick(null);
				// Paying 20 raises the workers capacity to 3, and that requirement being met
				// brings the grade button back.
				Assert.Equal(3, player.UnitsCounts.GetValue());
				Assert.True(Scenes.Get<Button>(grade, "gradeButton").gameObject.activeSelf);

				// 99 money is one short of the garage level price of 100, so the mini bank opens.
				// The extra 1 below then pays it exactly.
				GameController.ResourceController.SetResource(TypeResources.Money, 99);
				grade.OnButtonClick();
				run.Frames(2);
				Assert.Equal(WindowId.MiniBank, WindowManager.Instance.GetOpenWindow().WindowId);
				WindowManager.Instance.GetOpenWindow().Close();
				run.Frames(2);

				GameController.ResourceController.AddResource(TypeResources.Money, 1);
				grade.OnButtonClick();
				// run.Until waits for the congratulation window, which opens some frames after the
				// paid click.
				Assert.True(run.Until(() => WindowManager.Instance.GetOpenWindow() != null && WindowManager.Instance.GetOpenWindow().WindowId == WindowId.CongratulationWindow));
				Assert.Equal(2, GameController.UserData.locationData.gradeLevel);
				Assert.Equal(0, Count(TypeResources.Money));
				Assert.True(GameController.GradeController.IsUnlock(locks[0]));
				Assert.Contains(GameAnalyticsSDK.GameAnalytics.Events, e => e.Contains("MileStone") && e.Contains("Level2"));
				// the garage scene comes again, loaded behind the loading screen
				Assert.True(run.Until(() => !GameController.instance.isUpgradeLocation && GameObject.FindWithTag(Constants.Tags.PLAYER) != null));

				run.Restart();
				Assert.Equal(2, GameController.UserData.locationData.gradeLevel);
				Assert.True(GameController.GradeController.IsUnlockAll(locks));   // the garage is all that grade needs
				Assert.Equal(new[] { 0, 1, 2 }, GameController.UnitController.GetEmptyWorplaces());   // a worker for each of its workplaces
			}
		}

		[Fact]
		public void ALockedGradeShowsTheLockAndItsBalloonNamesEachMissingRequirement()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				// Two forced grade-ups reach level 3, so the next details grade is the locked one,
				// as the earlier test shows.
				GameController.Player.GradeUp(true);
				GameController.Player.GradeUp(true);
				TapOnPlayer(run);
				var details = Scenes.Get<GradeComponent>(WindowManager.Instance.GetWindow(WindowId.PlayerWindow), "detailsReplacer");
				Assert.True(Scenes.Get<GameObject>(details, "lockButton").activeSelf);
				Assert.False(Scenes.Get<Button>(details, "gradeButton").gameObject.activeSelf);

				details.LockButtonClick();
				run.Frames(4);
				var balloon = Object.FindObjectOfType<Balloon>();
				Assert.Equal("You need to upgrade", Text(balloon, "Title"));
				var rows = balloon.GetComponentsInChildren<LockUiDescription>().Select(r => Text(r, "label"));
				// Only the garage level is unmet, so the balloon has exactly one row.
				Assert.Equal(new[] { "Garage level 2 needed" }, rows);
			}
		}

		[Fact]
		public void GradeValuesTakeTheDecorModifiersByOperationOrderAndLocksAreAnsweredByTheAffectorLevels()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				var grades = GameController.GradeController;
				var needGarage2 = new List<OneGradeLock> { new OneGradeLock { type = GradeLockType.Location, level = 2 }, new OneGradeLock { type = GradeLockType.PlayerDetailsGrade, level = 1 } };
				// The details-grade lock at level 1 is already met, so only the Location lock is
				// reported as missing.
				Assert.False(grades.IsUnlockAll(needGarage2));
				Assert.Equal(new[] { GradeLockType.Location }, grades.GetAllLocks(needGarage2).Select(a => a.GetType()));
				// A null list of locks counts as all unlocked.
				Assert.True(grades.IsUnlockAll(null));
				Assert.True(grades.IsUnlock(new OneGradeLock { type = GradeLockType.Location, level = 2, ID = 5 }));   // no such affector: open

				// details per tap: level 1 is 1, level 2 is 1 + 1; a decor sums (x2 + 1), another raises the base (x3) first
				var details = GameController.Player.DetailGrade;
				var modifiers = GameController.ModifierController;
				modifiers.AddModifier(new ModifierConfig { type = ModifierId.DetailsPerPlayerModifier, operation = OperationType.SumParams, multiplier = 2, incrementer = 1 }, 7);
				// With the SumParams modifier on base 1, the value is 1 × 2 + 1 = 3.
				Assert.Equal(3, details.GetValue());
				Assert.Equal(5, details.GetValueByNextLevel());
				modifiers.AddModifier(new ModifierConfig { type = ModifierId.DetailsPerPlayerModifier, operation = OperationType.BaseParam, multiplier = 3 }, 8);
				// The BaseParam modifier is applied first: 1 × 3 = 3, then 3 × 2 + 1 = 7. The tap
				// below gives those same 7 details.
				Assert.Equal(7, grades.GetValueByType(GradeLockType.PlayerDetailsGrade));
				Assert.Equal(9, grades.GetValueByNextLevelByType(GradeLockType.PlayerDetailsGrade));

				var button = MainButton();
				int count = Count(TypeResources.Details);
				Tap(button);
				Assert.Equal(count + 7, Count(TypeResources.Details));

				// Modifiers are removed by the id they were added with, and with both gone the
				// value falls back to the plain level 1 value.
				modifiers.RemoveModifiers(7);
				modifiers.RemoveModifiers(8);
				Assert.Equal(1, details.GetValue());
			}
		}
	}
}
