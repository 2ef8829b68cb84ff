using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.Network;
using Assets.Scripts.Social;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.BossWindow;
using Assets.Scripts.UI.Quest;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.WindowData;
using Facebook.Unity;
using GameServer;
using Newtonsoft.Json.Linq;
using UI.Components.SyncProfile;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// The game server stand-in on a free loopback port, named by the game's own config: a copy of the Resources whose
	// GeneralConfig points devServer/prodServer and checkConnectionUrl at it, with intervals of a second, read by the
	// game from its boot scene on (Host.Scenes.NetworkResourcesRoot).
	sealed class Online : IDisposable
	{
		public readonly Server Server = new Server();
		readonly string resources = Path.Combine(Path.GetTempPath(), "garage-res-" + Guid.NewGuid().ToString("N"));
		readonly string source = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Here()), "..", "..", "src", "Assets", "Resources"));

		static string Here([CallerFilePath] string path = null) { return path; }

		public Online(bool start = true, float saveInterval = 2)
		{
			foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				var copy = Path.Combine(resources, Path.GetRelativePath(source, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			var path = Path.Combine(resources, "Configs", "GeneralConfig.json");
			var config = JObject.Parse(File.ReadAllText(path));
			config["devServer"] = config["prodServer"] = Server.Address;
			config["checkConnectionUrl"] = Server.Address + "/status.json";
			config["interval"] = 1;
			config["heartInterval"] = 1;
			config["sendInteval"] = 2;
			File.WriteAllText(path, config.ToString());
			Host.Scenes.NetworkResourcesRoot = resources;
			Server.HeartInterval = 1;
			Server.SaveInterval = saveInterval;
			FB.SetTestUser(null, null);
			FB.Posts.Clear();
			if (start) Server.Start();
		}

		// steps frames until the condition holds, letting the loopback answers arrive in real time
		public static bool Until(GameRun run, Func<bool> condition, int frames = 1000)
		{
			return run.Until(() =>
			{
				Thread.Sleep(2);
				return condition();
			}, frames, 0.05f);
		}

		// boots to the main screen with the tutorial skipped and the connection checked
		public static GameRun Boot()
		{
			var run = new GameRun();
			run.SkipTutorial();
			Until(run, () => GameController.ConnectionChecker.IsConnected || LockDialog.Instance.IsShow);
			return run;
		}

		public void Dispose()
		{
			Host.Scenes.NetworkResourcesRoot = null;
			EngineHost.ResourcesRoot = source;
			FB.SetTestUser(null, null);
			Server.Dispose();
			Directory.Delete(resources, true);
		}
	}

	public class NetworkTests
	{
		// what the player sees of the lock while its content is on screen: the message and the button's label
		static string LockSeen()
		{
			var dialog = LockDialog.Instance;
			if (!Host.Scenes.Get<GameObject>(dialog, "content").activeInHierarchy) return null;
			return Host.Scenes.Get<UILocale>(dialog, "messageLabel").CachedText.text + " | " + Host.Scenes.Get<UILocale>(dialog, "buttonLabel").CachedText.text;
		}

		static MessageBoxWindowData OpenMessage()
		{
			var box = Window<MessageBox>();
			return box != null && box.IsOpen() ? (MessageBoxWindowData)box.WindowData : null;
		}

		static T Window<T>() where T : BaseWindow
		{
			return (T)Resources.FindObjectsOfTypeAll(typeof(T)).FirstOrDefault();
		}

		// the right boss panel's Facebook item, as the player taps it
		static void TapFacebook()
		{
			Host.Scenes.Get<BossWindowItem>(Window<RightBossWindow>(), "socialItem").OnPointerClick(null);
		}

		[Fact]
		public void Requests_SignedJsonGoesToTheServerAndTheAnswerOrErrorComesBack()
		{
			using (var online = new Online())
			using (var run = Online.Boot())
			{
				var answers = new List<string>();
				Action<string> check = order =>
				{
					var request = new Request((data, text) => answers.Add(text), error => answers.Add("error " + error));
					request.Controller = Controller.PAYMENT;
					request.Action = Assets.Scripts.Network.Action.CHECK_ANDROID_PAYMENT;
					request.Params.Add("signature", "test-signature");
					request.Params.Add("data", "{\"orderId\":\"" + order + "\",\"productId\":\"com.garage.bucks1\",\"purchaseState\":0}");
					GameController.ConnectionManager.SendRequest(request);
				};
				check("A.1");
				check("A.1");
				check("");
				Assert.True(Online.Until(run, () => answers.Count == 3));
				Assert.Equal(new[] { "{\"success\":1}", "{\"success\":2}", "{\"success\":0}" }, answers);

				// an answer that is no JSON object: the caller gets the error, and the requests after it still go; the
				// page takes only TLS, as the requests carry tokens
				var page = new TcpListener(IPAddress.Loopback, 0);
				page.Start();
				Task.Run(() =>
				{
					using (var client = page.AcceptTcpClient())
					using (var secure = new SslStream(client.GetStream()))
					{
						secure.AuthenticateAsServer(Server.Certificate);
						secure.ReadByte();
						var html = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 13\r\nConnection: close\r\n\r\n<html></html>");
						secure.Write(html, 0, html.Length);
						try { secure.CopyTo(Stream.Null); } catch (IOException) { }
					}
				});
				WebConfig.Instance.AddParam("serverHost", "127.0.0.1:" + ((IPEndPoint)page.LocalEndpoint).Port);
				check("A.3");
				Assert.True(Online.Until(run, () => answers.Count == 4));
				Assert.Equal("error invalid response", answers[3]);
				page.Stop();
				WebConfig.Instance.AddParam("serverHost", online.Server.Address);
				check("A.3");
				Assert.True(Online.Until(run, () => answers.Count == 5));
				Assert.Equal("{\"success\":1}", answers[4]);

				// the server down: the caller gets the error
				online.Server.Stop();
				check("A.2");
				Assert.True(Online.Until(run, () => answers.Count == 6));
				Assert.StartsWith("error ", answers[5]);
			}
		}

		[Fact]
		public void Watchdog_TheLockShowsWhileTheServerIsDownAndHidesWhenItAnswers()
		{
			using (var online = new Online(start: false))
			using (var run = Online.Boot())
			{
				Assert.True(LockDialog.Instance.IsShow);
				Assert.Equal("No connection to the server. Waiting for the network... | Retry", LockSeen());
				Assert.False(GameController.ConnectionChecker.IsConnected);

				// no connection: the login answers with the no-internet message and does not start
				TapFacebook();
				Assert.True(Online.Until(run, () => OpenMessage() != null));
				Assert.Equal("MessageBox_Header_NoInternet", OpenMessage().headerKey);

				online.Server.Start();
				Assert.True(Online.Until(run, () => !LockDialog.Instance.IsShow));
				Assert.Null(LockSeen());
				Assert.True(GameController.ConnectionChecker.IsConnected);

				// down again: the watchdog's next check locks again
				online.Server.Stop();
				Assert.True(Online.Until(run, () => LockDialog.Instance.IsShow));
			}
		}

		[Fact]
		public void VersionCheck_AHigherRequiredVersionLocksTheGameAndTheServerIntervalsOverrideTheConfig()
		{
			using (var online = new Online())
			{
				online.Server.HeartInterval = 5;
				online.Server.SaveInterval = 7;
				using (var run = Online.Boot())
				{
					// the same version as the app's ("1.0"), or a lower one: no lock
					Assert.True(Online.Until(run, () => GameController.VersionController.heartInterval == 5));
					Assert.Equal(7f, GameController.VersionController.saveInterval);
					online.Server.RequiredVersion = "0.9.5";
					online.Server.HeartInterval = 6;
					GameController.VersionController.StartCheckVersion();
					Assert.True(Online.Until(run, () => GameController.VersionController.heartInterval == 6));
					Assert.False(LockDialog.Instance.IsShow);
				}
				online.Server.RequiredVersion = "1.1";
				using (var run = Online.Boot())
				{
					Assert.True(Online.Until(run, () => LockDialog.Instance.IsShow));
					// the connection is fine, the update lock stays
					Assert.True(Online.Until(run, () => GameController.ConnectionChecker.IsConnected));
					run.Frames(60, 0.1f);
					Assert.Equal("A new version is out. Please update the game. | Update", LockSeen());

					// its button opens the store
					var opened = new List<string>();
					Application.LogCallback log = (text, trace, type) => opened.Add(text);
					Application.logMessageReceived += log;
					Host.Scenes.Get<GameObject>(LockDialog.Instance, "content").GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
					Application.logMessageReceived -= log;
					Assert.Contains("OpenURL: " + GameController.ConfigManager.SocialConfig.GetUniversalAppLink(), opened);
				}
			}
		}

		[Fact]
		public void SocialLogin_TheRewardIsOfferedAndPaidOnceAndLogoutWorks()
		{
			using (var online = new Online())
			using (var run = Online.Boot())
			{
				// no user signed in: the login fails with its message
				TapFacebook();
				Assert.True(Online.Until(run, () => OpenMessage() != null));
				Assert.Equal("MessageBox_Header_FBLoginError", OpenMessage().headerKey);
				Window<MessageBox>().OnOKClick();
				Assert.True(Online.Until(run, () => OpenMessage() == null));

				FB.SetTestUser("fb-1", "token-1");
				var credits = GameController.UserData.playerData.GetResource(TypeResources.Credits);
				TapFacebook();
				Assert.True(SocialHelper.Instance.IsLoggedIn());
				Assert.True(Online.Until(run, () => online.Server.GetProfile("fb-1") != null));
				Assert.True(Online.Until(run, () => OpenMessage() != null && OpenMessage().headerKey == "FB_REWARD_TITLE"));
				Window<MessageBox>().OnCloseClick();
				run.Frames(20);
				Assert.Equal(credits + 10, GameController.UserData.playerData.GetResource(TypeResources.Credits));
				Assert.True(GameController.UserData.socialData.isGetAward);
				Assert.Equal(1, PlayerPrefs.GetInt(Constants.PrefNames.COMPLETE_SYNC));

				// kept over a restart: the start check signs in with the saved access token, no dialog, no reward
				run.Restart();
				Assert.True(Online.Until(run, () => online.Server.Requests.Count(r => r == "auth/auth") == 2));
				Assert.True(Online.Until(run, () => online.Server.Requests.Count(r => r == "data/set") >= 2));
				run.Frames(20);
				Assert.Null(OpenMessage());
				Assert.Equal(credits + 10, GameController.UserData.playerData.GetResource(TypeResources.Credits));

				// log out from the settings window
				WindowManager.Open(WindowId.Settings);
				run.Frames(20);
				Window<SettingsWindow>().FbButtonListener();
				Assert.False(SocialHelper.Instance.IsLoggedIn());
				Assert.True(GameController.UserData.socialData.wasLogout);
				Assert.Equal(0, PlayerPrefs.GetInt(Constants.PrefNames.COMPLETE_SYNC));

				// and in again from the settings: after a logout the stored profile is offered, the reward is not
				Window<SettingsWindow>().FbButtonListener();
				Assert.True(SocialHelper.Instance.IsLoggedIn());
				Assert.True(Online.Until(run, () => Window<SyncAccountWindow>().IsOpen()));
				Assert.Equal(credits + 10, GameController.UserData.playerData.GetResource(TypeResources.Credits));
			}
		}

		[Fact]
		public void ProfileSync_TheProfileGoesUpAndASecondDeviceChoosesItAndReloadsWithIt()
		{
			using (var online = new Online())
			{
				FB.SetTestUser("fb-2", "token-2");
				int money;
				using (var run = Online.Boot())
				{
					TapFacebook();
					Assert.True(Online.Until(run, () => PlayerPrefs.GetInt(Constants.PrefNames.COMPLETE_SYNC) == 1));
					var first = online.Server.GetProfile("fb-2");
					GameController.ResourceController.AddResource(new UseResource { type = TypeResources.Money, count = 12345 });
					money = GameController.UserData.playerData.GetResource(TypeResources.Money);
					GameController.ProfileController.ForceSync();
					Assert.True(Online.Until(run, () => online.Server.GetProfile("fb-2") != first));
				}

				// another device (its own save), not signed in yet
				FB.LogOut();
				using (var run = Online.Boot())
				{
					Assert.NotEqual(money, GameController.UserData.playerData.GetResource(TypeResources.Money));
					TapFacebook();
					Assert.True(Online.Until(run, () => Window<SyncAccountWindow>().IsOpen()));
					Host.Scenes.Get<ProfileInfo>(Window<SyncAccountWindow>(), "_cloudInfo").SelectButtonClick();
					Assert.True(Online.Until(run, () => Window<ConfirmAccount>().IsOpen()));
					Window<ConfirmAccount>().OkButton();
					// GameController.RESTART: the game reloads with the server's profile
					Assert.True(Online.Until(run, () => GameController.instance != null && !GameController.instance.isStartApplication));
					Assert.True(Online.Until(run, () => GameController.instance != null && GameController.instance.isStartApplication));
					Assert.Equal(money, GameController.UserData.playerData.GetResource(TypeResources.Money));

					// the heartbeat pings on the server's interval; a login elsewhere takes the session
					var pings = online.Server.Requests.Count(r => r == "ping/ping");
					Assert.True(Online.Until(run, () => online.Server.Requests.Count(r => r == "ping/ping") >= pings + 2));
					Post(online.Server, "auth/auth", new JObject { { "platformUserId", "fb-2" }, { "platformToken", "token-2" } });
					Assert.True(Online.Until(run, () => OpenMessage() != null && OpenMessage().headerKey == "SESSION_TITLE"));
				}
			}
		}

		[Fact]
		public void Sharing_TheShareButtonsPostThroughTheSignIn()
		{
			using (var online = new Online())
			using (var run = Online.Boot())
			{
				var share = Host.Scenes.Get<ShareComponent>(Window<CongratulationWindow>(), "shareComponent");
				// nobody signed in: nothing is posted
				share.ShareButtonListener();
				Assert.Empty(FB.Posts);

				FB.SetTestUser("fb-3", "token-3");
				TapFacebook();
				share.ShareButtonListener();
				Assert.Equal(new[] { GameController.ConfigManager.SocialConfig.GetFeedPost(1).appUrl }, FB.Posts);
				Assert.True(GameController.UserData.socialData.isPublishPermissions);

				var quest = GameController.QuestController.QuestList.First();
				WindowManager.Open(WindowId.QuestWindow, new QuestWindowData(DashBoardItemState.Progress, quest));
				run.Frames(20);
				Window<QuestDetailsWindows>().FacebookButtonListener();
				Assert.Equal(quest.GetQuestShareLink(), FB.Posts.Last());
			}
		}

		// the rules the jobs rest on: the sign, the session, the heartbeat after a failed ping
		[Fact]
		public void Rules_AStaleSessionOpensTheSessionDialogAndTheHeartbeatResumesAfterAnError()
		{
			// no periodic upload here: only the heartbeat itself can resume the pings
			using (var online = new Online(saveInterval: 1000))
			using (var run = Online.Boot())
			{
				FB.SetTestUser("fb-4", "token-4");
				TapFacebook();
				Assert.True(Online.Until(run, () => online.Server.GetProfile("fb-4") != null && OpenMessage() != null));
				Window<MessageBox>().OnOKClick();

				// a failed ping: the heartbeat goes on once the server answers again
				online.Server.Stop();
				Online.Until(run, () => false, 100);
				online.Server.Start();
				var pings = online.Server.Requests.Count(r => r == "ping/ping");
				Assert.True(Online.Until(run, () => online.Server.Requests.Count(r => r == "ping/ping") > pings));
				Assert.Null(OpenMessage());

				// two uploads queued together: each goes out with the session the one before brought back
				var version = GameController.UserData.generalData.userDataVersion;
				var sent = online.Server.Requests.Length;
				GameController.ProfileController.ForceSync();
				run.Frames(1);
				GameController.ProfileController.ForceSync();
				// a ping after them shows that the game has read both answers
				Assert.True(Online.Until(run, () =>
				{
					var since = online.Server.Requests.Skip(sent).ToList();
					return since.Count(r => r == "data/set") == 2 && since.LastIndexOf("ping/ping") > since.LastIndexOf("data/set");
				}));
				Assert.Null(OpenMessage());
				Assert.Equal(version + 2, GameController.UserData.generalData.userDataVersion);

				// a login elsewhere: the next ping opens the session dialog and the heartbeat stops
				Post(online.Server, "auth/auth", new JObject { { "platformUserId", "fb-4" }, { "platformToken", "token-4" } });
				Assert.True(Online.Until(run, () => OpenMessage() != null && OpenMessage().headerKey == "SESSION_TITLE"));
				Online.Until(run, () => false, 60);
				// the next upload is refused as a lost session too: its version taken back, the dialog opened again
				var shown = OpenMessage();
				Assert.Equal("SESSION_TITLE", shown.headerKey);
				var stored = online.Server.GetProfile("fb-4");
				GameController.ProfileController.ForceSync();
				Assert.True(Online.Until(run, () => OpenMessage() != null && OpenMessage() != shown && OpenMessage().headerKey == "SESSION_TITLE"
					&& GameController.UserData.generalData.userDataVersion == version + 2));
				Assert.Same(stored, online.Server.GetProfile("fb-4"));
			}
		}

		// a signed post as another device's client sends it
		static string Post(Server server, string path, JObject p)
		{
			var body = new JObject { { "suid", "" }, { "uid", "" }, { "aid", "" }, { "authKey", "" }, { "sessionKey", "" }, { "clientPlatform", "unity" }, { "clientVersion", "1.0" }, { "params", p } };
			var parts = path.Split('/');
			body["sign"] = Server.Sign(body, parts[0], parts[1]);
			return Send(server, path, body);
		}

		static string Send(Server server, string path, JObject body)
		{
			using (var client = new HttpClient())
			{
				var content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
				return client.PostAsync("http://" + server.Address + "/" + path, content).Result.Content.ReadAsStringAsync().Result;
			}
		}
	}
}
