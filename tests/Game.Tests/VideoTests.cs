/*
 * Drives a full game run from BankTests.Start through the rewarded video and interstitial flows,
 * steering the Advertisement stub per placement with SetReady and SetShowResult and checking the
 * resources paid out. BankVideoPanel digs the bank's video panel out of the rotation controller's
 * private list, so each test calls PlayVideo just as the panel would. Advertisement state is set
 * through calls on the type, not on a run, so it outlives each run. Every test therefore resets it
 * in finally, and the pool test relies on Finished being the show result left behind.
 */
using System.Linq;
using System.Threading;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.BubbleManager;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.Bank;
using Assets.Scripts.UI.Components.BossWindow;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class VideoTests
	{
		/// <summary>
		/// Placement id of the rewarded video; its readiness decides whether the video pool is
		/// open.
		/// </summary>
		const string Rewarded = "rewardedVideo";

		// the video promo panel of the bank window, as the player finds it there
		static VideoPanel BankVideoPanel(GameRun run)
		{
			// Opens the money bank, then reads the named private members "rotationController" and
			// "panels" to reach the first VideoPanel among the promo panels.
			var bank = BankTests.Open(run, WindowId.BankWindow, new BankWindowData(TypeResources.Money, "Top Panel"));
			var rotation = Host.Scenes.Get<BankRotationController>(bank, "rotationController");
			return Host.Scenes.Get<System.Collections.Generic.List<BasePromoBankPanel>>(rotation, "panels").OfType<VideoPanel>().First();
		}

		[Fact]
		public void RewardedVideoPaysThePlaceRewardOnceWhenFinishedAndNothingWhenSkipped()
		{
			// Starts with nothing ready so the first check sees a closed pool.
			Advertisement.SetReady(Rewarded, false);
			try
			{
				using (var run = BankTests.Start())
				{
					var panel = BankVideoPanel(run);
					int money = BankTests.Count(TypeResources.Money);

					// no video ready: the pool is closed and playing does nothing
					Assert.False(GameController.VideoController.CanUseFromPool());
					panel.PlayVideo();
					Assert.Equal(money, BankTests.Count(TypeResources.Money));

					// a ready video, skipped: nothing paid
					Advertisement.SetReady(Rewarded, true);
					Advertisement.SetShowResult(ShowResult.Skipped);
					Assert.True(GameController.VideoController.CanUseFromPool());
					panel.PlayVideo();
					// Two frames let the show callback reach the resource counters before they are
					// read.
					run.Frames(2);
					Assert.Equal(money, BankTests.Count(TypeResources.Money));
					// A skipped show counts no view as well as paying nothing.
					Assert.Equal(0, GameController.VideoController.Data.countViews);

					// finished: the reward of the place once, the view counted and saved
					Advertisement.SetShowResult(ShowResult.Finished);
					panel.PlayVideo();
					run.Frames(2);
					// The place reward is 20 money, paid once for the one finished show.
					Assert.Equal(money + 20, BankTests.Count(TypeResources.Money));
					Assert.Equal(1, GameController.VideoController.Data.countViews);
					// Restart reloads the saved data, so equal values here mean the payout and the
					// view count were saved.
					run.Restart();
					Assert.Equal(money + 20, BankTests.Count(TypeResources.Money));
					Assert.Equal(1, GameController.VideoController.Data.countViews);

					// the fuel bank, from the fuel counter's "+": its video panel pays the video resource's reward
					Object.FindObjectOfType<RestoreCounter>().transform.Find("AddButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
					var bank = BankTests.Shown(run, WindowId.BankWindow);
					var rotation = Host.Scenes.Get<BankRotationController>(bank, "rotationController");
					var energy = Host.Scenes.Get<System.Collections.Generic.List<BasePromoBankPanel>>(rotation, "panels").OfType<EnergyVideoPanel>().First();
					Assert.True(energy.gameObject.activeSelf);
					energy.ShowVideo();
					run.Frames(2);
					// The energy video adds 10 more money, so the total goes from money + 20 to
					// money + 30.
					Assert.Equal(money + 30, BankTests.Count(TypeResources.Money));
				}
			}
			finally
			{
				// Puts the ready flag and show result back to the state the other tests expect.
				Advertisement.SetReady(Rewarded, false);
				Advertisement.SetShowResult(ShowResult.Finished);
			}
		}

		[Fact]
		public void BossWindowOffersAVideoOnlyWhenOneIsReadyAndPaysItsRewardWhenTheMessageCloses()
		{
			Advertisement.SetReady(Rewarded, false);
			try
			{
				using (var run = BankTests.Start())
				{
					// The left boss window is opened with no window data.
					var boss = BankTests.Open(run, WindowId.LeftBossWindow, null);
					var video = Host.Scenes.Get<BossWindowItem>(boss, "videoItem");
					// With no video ready the boss window's video item stays hidden.
					Assert.False(video.gameObject.activeSelf);
					WindowManager.Instance.Close(WindowId.LeftBossWindow);
					// Closing and waiting lets the window open again fresh, so it checks readiness
					// again.
					run.Frames(3);

					Advertisement.SetReady(Rewarded, true);
					BankTests.Open(run, WindowId.LeftBossWindow, null);
					Assert.True(video.gameObject.activeSelf);
					video.OnPointerClick(null);
					// A click on the video item opens an offer window rather than playing at once.
					var offer = (OfferWindow)BankTests.Shown(run, WindowId.OfferWindow);
					int credits = BankTests.Count(TypeResources.Credits);
					offer.PlayVideo();
					var box = (MessageBox)BankTests.Shown(run, WindowId.MessageBox);
					// While the message box is up the credit is still unpaid; it comes only from
					// OK.
					Assert.Equal(credits, BankTests.Count(TypeResources.Credits));
					box.OnOKClick();
					run.Frames(5);
					// One credit is paid after the box closes and a few frames pass.
					Assert.Equal(credits + 1, BankTests.Count(TypeResources.Credits));
				}
			}
			finally
			{
				Advertisement.SetReady(Rewarded, false);
			}
		}

		[Fact]
		public void VideoPoolLocksAfterTheIntervalCountUntilItsCooldownEnds()
		{
			Advertisement.SetReady(Rewarded, true);
			try
			{
				using (var run = BankTests.Start())
				{
					var panel = BankVideoPanel(run);
					int money = BankTests.Count(TypeResources.Money);
					// Four plays, each followed by two frames for the payout to land.
					for (int i = 0; i < 4; i++)
					{
						panel.PlayVideo();
						run.Frames(2);
					}
					// the first interval allows 3 views, then a 2 s cooldown
					Assert.Equal(money + 60, BankTests.Count(TypeResources.Money));
					Assert.False(GameController.VideoController.CanUseFromPool());
					// Sleeps 10 ms on each check so real time passes and the cooldown can end.
					Assert.True(run.Until(() => { Thread.Sleep(10); return GameController.VideoController.CanUseFromPool(); }, 400));
					panel.PlayVideo();
					run.Frames(2);
					// After the cooldown one more view pays, giving money + 80.
					Assert.Equal(money + 80, BankTests.Count(TypeResources.Money));
				}
			}
			finally
			{
				Advertisement.SetReady(Rewarded, false);
			}
		}

		[Fact]
		public void InterstitialShowsOnItsTriggersAfterTheStartCooldownAndNoMoreOftenThanTheGlobalInterval()
		{
			// The interstitial placement is "video", not the rewarded one.
			Advertisement.SetReady("video", true);
			try
			{
				using (var run = BankTests.Start())
				{
					var shop = GameController.ShopCarsController;
					// Four cars, one for each sale below.
					for (int i = 0; i < 4; i++)
						shop.AddCarsFromPackage(1);
					GameController.ViewPathController.StartMovement(ViewPathType.Shop1);
					// Waits until the camera reaches the showroom and its HUD is open, since the
					// sell flow starts from that HUD.
					Assert.True(run.Until(() => WindowManager.Instance.IsOpenUnmodalWindow(WindowId.CarShopHUD), 200, 0.2f));
					// a car sold from the showroom's sell window, as the player sells it
					System.Func<int> sell = () =>
					{
						// Sells the first car in the inventory through the showroom's view, sell
						// and confirm steps, then returns how many interstitials have been shown
						// so far.
						shop.VewCar(GameController.UserData.inventoryData.cars[0].placeNum, true);
						run.Frames(3);
						((ManagerBubble1)WindowManager.Instance.GetWindow(WindowId.CarShopHUD)).SellClick();
						run.Frames(3);
						((SellCarWindow)WindowManager.Instance.GetWindow(WindowId.SellCarWindow)).SellButtonListener();
						run.Frames(3);
						return Advertisement.Shown.Count(p => p == "video");
					};
					int shown = Advertisement.Shown.Count(p => p == "video");
					// Sleeping past the start cooldown makes the later sales eligible for an
					// interstitial.
					Thread.Sleep(1100);
					run.Frames(2);
					// The first sale shows nothing, the second shows one; the third is not
					// checked, and the fourth still leaves the count at shown + 1, so the third
					// and fourth both fall inside the global interval.
					Assert.Equal(shown, sell());
					Assert.Equal(shown + 1, sell());
					sell();
					Assert.Equal(shown + 1, sell());
				}
			}
			finally
			{
				Advertisement.SetReady("video", false);
			}
		}
	}
}
