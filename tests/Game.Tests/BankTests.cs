using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.IAP;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.Bank;
using Assets.Scripts.UI.Components.LeftButtons;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.WindowData;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class BankTests
	{
		internal static int Count(TypeResources type) { return GameController.ResourceController.GetResource(type); }

		/// <summary>
		/// Opens the window and waits for it to report open; the test fails if it is still closed
		/// when run.Until's limit of 50 runs out.
		/// </summary>
		internal static BaseWindow Open(GameRun run, WindowId id, BaseWindowData data)
		{
			WindowManager.Open(id, data);
			return Shown(run, id);
		}

		/// <summary>
		/// Opens nothing itself, so it also serves windows the game opens on its own, such as after
		/// a button press.
		/// </summary>
		internal static BaseWindow Shown(GameRun run, WindowId id)
		{
			var window = WindowManager.Instance.GetWindow(id);
			Assert.True(run.Until(() => window.IsOpen(), 50), id + " did not open");
			return window;
		}

		// the plates the bank window drew in its list
		static List<T> Plates<T>(BankWindow bank) where T : Component
		{
			// Children with no T or with activeSelf false are skipped, so the list holds only the
			// visible plates of that kind, in list order; indexes such as plates[1] rely on this.
			var content = Host.Scenes.Get<Transform>(bank, "contentContainer");
			return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<T>()).Where(p => p != null && p.gameObject.activeSelf).ToList();
		}

		static string Label(Component owner, string field) { return Host.Scenes.Get<UILocale>(owner, field).CachedText.text; }

		// the store price a plate's buy button shows: the currency symbol, the whole and the fractional number
		static string Price(Component plate)
		{
			// The three labels are joined with a dot, so "$", "2" and "99" give "$2.99".
			var shown = Host.Scenes.Get<CurrencySymbolVisualize>(Host.Scenes.Get<BucksByButton>(plate, "bucksButton"), "symbolVisualize");
			return Label(shown, "symbol") + Label(shown, "totalNumber") + "." + Label(shown, "fractionalNumber");
		}

		// "+" on the top counter of a resource, as the player taps it
		static BankWindow Plus(GameRun run, TypeResources type)
		{
			// First throws if no top counter of that resource exists.
			Object.FindObjectsOfType<TopCounter>().First(c => Host.Scenes.Get<TypeResources>(c, "type") == type).OnAddButtonClick();
			return (BankWindow)Shown(run, WindowId.BankWindow);
		}

		// a new save past the tutorial, its daily bonus card put aside
		internal static GameRun Start()
		{
			// SkipTutorial may leave the daily bonus card open; if none appears within 20 tries,
			// the run goes on as it is.
			var run = new GameRun();
			run.SkipTutorial();
			if (run.Until(() => WindowManager.Instance.GetOpenWindow() is DailyBonusWindow, 20))
				WindowManager.Instance.Close(WindowId.DailyBonus);
			run.Frames(3);
			return run;
		}

		/// <summary>
		/// Gives true or false as the payment callback reports paid, and null if it never came. The
		/// handler is removed afterwards, so a later Buy never sees this result.
		/// </summary>
		static bool? Buy(GameRun run, BucksBankPlate plate)
		{
			bool? result = null;
			System.Action<bool, string> done = (paid, bundle) => result = paid;
			PaymentHelper.Instance.OnCompletePayment += done;
			plate.BuyButtonListener();
			// Each try sleeps 2 ms, so the callback gets at least about one second of real time
			// (500 × 2 ms), not only frames.
			run.Until(() => { Thread.Sleep(2); return result != null; }, 500);
			PaymentHelper.Instance.OnCompletePayment -= done;
			return result;
		}

		[Fact]
		public void BankPlateBuysThroughTheStoreAndAnUnpaidPurchaseGrantsNothing()
		{
			using (var run = Start())
			{
				Assert.True(MonetizationManager.Instance.ProductIsExists("com.garage.bucks1"));
				var bank = Plus(run, TypeResources.Money);
				var plates = Plates<BucksBankPlate>(bank);
				// each plate: its pack's count and its own price in the store
				Assert.Equal(new[] { "100", "300", "700", "1500" }, plates.Select(p => Label(p, "countLabel")));
				Assert.Equal(new[] { "$0.99", "$2.99", "$5.99", "$9.99" }, plates.Select(Price));

				int money = Count(TypeResources.Money);
				Assert.False(Buy(run, plates[1]));
				Assert.Equal(money, Count(TypeResources.Money));
				Assert.Equal(0, GameController.UserData.purchaseData.paymentData.count);
				Assert.Empty(GameController.UserData.purchaseData.PaymentInfos);
			}
		}

		[Fact]
		public void PaidPurchaseGrantsThePackOnlyOnceTheGameServerValidatesIt()
		{
			// The server gets a port that was free a moment earlier; it is not started until the
			// purchase has first failed.
			var server = new GameServer.Server(FreePort());
			try
			{
				using (var run = Start())
				{
					// the game's own server setting, pointed at the server stand-in's address (not started yet)
					GameController.ConfigManager.GeneralSettings.devServer = server.Address;
					// The connections are set up again after the address changes, so they use the
					// new address.
					GameController.ConnectionManager.InitConnections();
					// From here the store answers paid; the finally block sets it back to unpaid
					// so other tests are not affected.
					GoogleIAB.SetAnswerPaid(true);
					var bank = (BankWindow)Open(run, WindowId.BankWindow, new BankWindowData(TypeResources.Money, "Top Panel"));
					var plate = Plates<BucksBankPlate>(bank)[1];
					int money = Count(TypeResources.Money);

					// paid in the store, but no server answers the check: nothing granted, the purchase kept
					Assert.False(Buy(run, plate));
					Assert.Equal(money, Count(TypeResources.Money));
					Assert.DoesNotContain("com.garage.bucks2", GoogleIAB.ConsumedProducts);
					// Single also checks that exactly one purchase was saved, not one per attempt.
					Assert.False(GameController.UserData.purchaseData.PaymentInfos.Single().verified);

					// back in the game with the server up: the pending purchase is checked again and accepted
					server.Start();
					EngineHost.Focus(true);
					Assert.True(run.Until(() => { Thread.Sleep(2); return Count(TypeResources.Money) > money; }, 500));
					// plates[1] is the 300 pack, so money grows by exactly 300.
					Assert.Equal(money + 300, Count(TypeResources.Money));
					Assert.Contains(server.Requests, r => r.Contains("check_android"));
					Assert.Equal(1, GameController.UserData.purchaseData.paymentData.count);
					Assert.Contains("com.garage.bucks2", GoogleIAB.ConsumedProducts);
					Assert.True(GameController.UserData.purchaseData.PaymentInfos.Single().verified);

					// verified purchases are not checked again
					EngineHost.Focus(true);
					// Forty frames give a second check time to happen if one were made.
					run.Frames(40);
					Assert.Equal(money + 300, Count(TypeResources.Money));
					// The grant and the payment count survive a restart and are not given again.
					run.Restart();
					Assert.Equal(money + 300, Count(TypeResources.Money));
					Assert.Equal(1, GameController.UserData.purchaseData.paymentData.count);
				}
			}
			finally
			{
				GoogleIAB.SetAnswerPaid(false);
				server.Stop();
			}
		}

		static int FreePort()
		{
			// Port 0 lets the system pick an unused loopback port, which is read back and released
			// for the server.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		[Fact]
		public void SoftPackIsPaidAtItsDiscountAndAddedElseTheMiniBankOpens()
		{
			using (var run = Start())
			{
				// the fuel counter: its count of its max and the time to its next unit; its "+" opens the fuel bank
				var fuel = Object.FindObjectOfType<RestoreCounter>();
				int energy = Count(TypeResources.Energy);
				// Spends all the energy so the counter reads 0/5 and a restore timer runs.
				GameController.ResourceController.UseResource(TypeResources.Energy, energy);
				run.Frames(2);
				Assert.Equal("0/5", Label(fuel, "_counter"));
				Assert.Matches("^00:0[12]$", Label(fuel, "_timeLocale"));
				fuel.transform.Find("AddButton").GetComponent<Button>().onClick.Invoke();
				var bank = (BankWindow)Shown(run, WindowId.BankWindow);
				Assert.Equal(new[] { 301, 302 }, Plates<GearsBankPlate>(bank).Select(p => Host.Scenes.Get<SoftPlateData>(p, "data").id));
				bank.CloseWindow();
				run.Frames(3);

				bank = Plus(run, TypeResources.Credits);
				Assert.Equal(new[] { 201, 202 }, Plates<GearsBankPlate>(bank).Select(p => Host.Scenes.Get<SoftPlateData>(p, "data").id));
				// "+" of another resource while the bank is open: its tab
				Assert.Same(bank, Plus(run, TypeResources.Details));
				var plates = Plates<GearsBankPlate>(bank);
				Assert.Equal(new[] { 101, 102 }, plates.Select(p => Host.Scenes.Get<SoftPlateData>(p, "data").id));
				int money = Count(TypeResources.Money), details = Count(TypeResources.Details);

				// the second plate: 25 bucks at 5% off = 24, for 300 details
				plates[1].BuyButtonListener();
				Assert.Equal(money - 24, Count(TypeResources.Money));
				Assert.Equal(details + 300, Count(TypeResources.Details));

				// With no money left, the same plate cannot be paid: nothing is added and the mini
				// bank opens for money instead.
				GameController.ResourceController.UseResource(TypeResources.Money, Count(TypeResources.Money));
				plates[1].BuyButtonListener();
				Assert.Equal(details + 300, Count(TypeResources.Details));
				var mini = (MiniBank)Shown(run, WindowId.MiniBank);
				Assert.Equal(TypeResources.Money, Host.Scenes.Get<MiniBankData>(mini, "_data").resource.type);
			}
		}

		[Fact]
		public void MiniBankOffersThePacksThatCoverTheShortPriceAndSellsSoftPacks()
		{
			using (var run = Start())
			{
				// Short of 250 money, the packs offered are those the assertion lists, shown at
				// the same prices as in the bank.
				GameController.utils.ShowMiniBank(new UseResource { type = TypeResources.Money, count = 250 }, "test");
				var mini = (MiniBank)Shown(run, WindowId.MiniBank);
				var plates = Host.Scenes.Get<List<MiniBankPlate>>(mini, "bankPlates");
				var ids = plates.Select(p => Host.Scenes.Get<IapPlateData>(p, "data").id).ToList();
				Assert.Equal(new List<int> { 2, 3 }, ids);
				Assert.Equal(new[] { "$2.99", "$5.99" }, plates.Select(Price));
				WindowManager.Instance.Close(WindowId.MiniBank);
				run.Frames(3);

				// short of 200 details: the packs of 100 and 300 offered, the second bought at its 5% off and the window closed
				GameController.utils.ShowMiniBank(new UseResource { type = TypeResources.Details, count = 200 }, "test");
				mini = (MiniBank)Shown(run, WindowId.MiniBank);
				var gears = Host.Scenes.Get<List<GearsMiniPlate>>(mini, "gearsPlaces");
				Assert.Equal(new[] { 101, 102 }, gears.Select(p => Host.Scenes.Get<SoftPlateData>(p, "data").id));
				int money = Count(TypeResources.Money), details = Count(TypeResources.Details);
				gears[1].BuyButtonListener();
				run.Frames(3);
				Assert.Equal(money - 24, Count(TypeResources.Money));
				Assert.Equal(details + 300, Count(TypeResources.Details));
				Assert.False(mini.IsOpen());
			}
		}

		// the offer's end time, saved as if the clock had moved on (the game compares it with the clock), from the next start
		static void OfferEndsIn(GameRun run, int seconds)
		{
			GameController.UserData.offersData.CurrentOfferEndTime = GameController.CurrentUnixTime + seconds;
			GameController.UserData.offersData.Invalidate();
			run.Restart();
		}

		[Fact]
		public void OfferStartsOnItsTriggerShowsItsOneTimeOfferInItsLastTimeAndEndsByTimeEvenAcrossTheGamesRestart()
		{
			using (var run = Start())
			{
				var offers = GameController.OfferController;
				Assert.True(offers.OfferIsActive);
				Assert.Equal(1, offers.CurrentOffer.Id);

				// the offer's button in the HUD timer opens it at its store price; unpaid, nothing is granted
				Object.FindObjectOfType<OfferLeftButton>().GetComponent<Button>().onClick.Invoke();
				var window = Shown(run, WindowId.OfferWindow);
				var panel = Host.Scenes.Get<OfferPanel>(window, "offerPanel");
				Assert.Equal("$1.99", Label(panel, "price"));
				int money = Count(TypeResources.Money);
				bool? result = null;
				PaymentHelper.Instance.OnCompletePayment += (paid, bundle) => result = paid;
				panel.OnClickPanel();
				Assert.True(run.Until(() => result != null, 50));
				Assert.False(result.Value);
				Assert.Equal(money, Count(TypeResources.Money));
				Assert.True(offers.OfferIsActive);

				// in its last minutes the one-time offer shows by itself, at its own price
				OfferEndsIn(run, 600);
				window = Shown(run, WindowId.OfferWindow);
				Assert.True(((OfferWindowData)window.WindowData).OneTime);
				Assert.Equal("$2.99", Label(Host.Scenes.Get<OfferPanel>(window, "offerPanel"), "price"));

				// the game's own restart (a profile reset) while the offer's time runs out: the next run's offer ends it, the last run's is silent
				OfferEndsIn(run, 2);
				Object.FindObjectOfType<OfferLeftButton>().GetComponent<Button>().onClick.Invoke();
				Shown(run, WindowId.OfferWindow);
				var last = GameController.OfferController;
				var errors = new List<string>();
				// Only exceptions are collected, so the assertion below fails only on a throw
				// during the restart, not on ordinary logs.
				Application.LogCallback log = (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
				Application.logMessageReceived += log;
				GameController.instance.RESTART();
				run.Frames(1);   // the last run's last frame
				// Waits in real time until the old run's end time has passed, because the end is
				// compared with the clock, not frame time.
				while (GameController.utils.ConvertToUnixTime(System.DateTime.Now) < last.EndTime)
					Thread.Sleep(20);
				// The new run is ready when its offer controller differs from the last one and the
				// game reports started.
				Assert.True(run.Until(() => GameController.OfferController != last && GameController.instance.isStartApplication));
				run.Frames(5);
				Application.logMessageReceived -= log;
				Assert.Empty(errors);

				// its life time over, the offer has ended, for good
				Assert.False(GameController.OfferController.OfferIsActive);
				// The HUD timer is hidden once the offer has ended.
				Assert.False(Host.Scenes.Get<GameObject>(Object.FindObjectOfType<OfferTimer>(), "timerObject").activeSelf);
				run.Restart();
				run.Frames(5);
				Assert.False(GameController.OfferController.OfferIsActive);
			}
		}

		[Fact]
		public void DailyBonusPaysOnceADayAndTheNextDayBringsTheNextCard()
		{
			using (var run = new GameRun())
			{
				run.SkipTutorial();
				var window = (DailyBonusWindow)Shown(run, WindowId.DailyBonus);
				Assert.Equal(1, ((DailyBonusWindowData)window.WindowData).Day);
				int money = Count(TypeResources.Money);
				// Called twice on purpose: the award is paid only once, so money grows by 50, not
				// 100.
				window.GetAward();
				window.GetAward();
				Assert.True(run.Until(() => Count(TypeResources.Money) > money, 100));
				Assert.Equal(money + 50, Count(TypeResources.Money));
				// the card scratched off: each stage's cover faded away
				var scratch = Host.Scenes.Get<DailyBonusCard>(window, "firstCard").ScratchController.transform;
				Assert.All(Enumerable.Range(0, scratch.childCount), i => Assert.False(scratch.GetChild(i).gameObject.activeSelf));

				// the same day: no card
				run.Restart();
				run.Frames(10);
				Assert.False(WindowManager.Instance.GetWindow(WindowId.DailyBonus).IsOpen());
				Assert.Equal(money + 50, Count(TypeResources.Money));

				// the next day: the saved time of the next card moved back, as the clock would move on
				MoveBonusTime(GameController.CurrentUnixTime);
				run.Restart();
				window = (DailyBonusWindow)Shown(run, WindowId.DailyBonus);
				Assert.Equal(2, ((DailyBonusWindowData)window.WindowData).Day);
				int details = Count(TypeResources.Details);
				window.GetAward();
				Assert.True(run.Until(() => Count(TypeResources.Details) > details, 100));
				Assert.Equal(details + 50, Count(TypeResources.Details));

				// a day missed: the cards start over at day 1
				MoveBonusTime(GameController.CurrentUnixTime - GameController.ConfigManager.DailyBonusConfig.bonusPeriod - 1);
				run.Restart();
				window = (DailyBonusWindow)Shown(run, WindowId.DailyBonus);
				Assert.Equal(1, ((DailyBonusWindowData)window.WindowData).Day);
			}
		}

		static void MoveBonusTime(int time)
		{
			var saved = GameController.UserData.dailybonusData;
			// Keeps the saved card index and replaces only the time of the last bonus.
			saved.FromJson("{\"CurrentBonusIndex\":" + saved.CurrentBonusIndex + ",\"LastBonusTime\":" + time + "}");
			saved.Invalidate();
		}

		[Fact]
		public void FreeHireIsFreeOnlyOnce()
		{
			using (var run = Start())
			{
				var free = GameController.FreeActivitiesController;
				Assert.True(free.IsFree(FreeActivityType.UnitHire, 1));
				int money = Count(TypeResources.Money);
				GameController.UnitController.HireUnitOnWorkplace(1, -1);
				Assert.True(GameController.UnitController.IsUnitHired(1));
				Assert.Equal(money, Count(TypeResources.Money));
				// The free hire is used up by the first hire, while the money spent stays at zero.
				Assert.False(free.IsFree(FreeActivityType.UnitHire, 1));
				run.Restart();
				Assert.False(GameController.FreeActivitiesController.IsFree(FreeActivityType.UnitHire, 1));
				// Only the unit hire was used; the free manager hire is kept apart and is still
				// free.
				Assert.True(GameController.FreeActivitiesController.IsFree(FreeActivityType.ManagerHire, 1));
			}
		}
	}
}
