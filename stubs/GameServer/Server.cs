// Stand-in for the game's server, written for this project: an HttpListener on 127.0.0.1 answering what the
// game sends (Assets.Scripts.Network: ConnectionManager posts {common params, sign, params} as JSON to
// /<controller>/<action>; VersionController and ConnectionChecker get /status.json), behind a front on the named
// port that opens HTTPS with the 127.0.0.1 certificate beside this file (localhost.crt, localhost.key; the engine
// stand-in trusts it) and passes plain HTTP as it is. Every post is checked
// against its MD5 sign, made the way GenerateSign makes it. Accounts and profiles are kept in memory.
// Answers: {"data": {...}} or {"error": {"text": "..."}}, as ConnectionManager.CompleteResponse reads them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		public const string ERROR_SIGN = "ERROR_SIGN";
		public const string ERROR_ACCESS_TOKEN = "ERROR_ACCESS_TOKEN";
		public const string ERROR_SESSION_NOT_MATCH = "ERROR_SESSION_NOT_MATCH";

		sealed class Account
		{
			public string UserId;
			public string AccessToken;
			public string SessionToken;
			public string Profile;
		}

		readonly object sync = new object();
		readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		readonly HashSet<string> paidOrders = new HashSet<string>();
		readonly List<string> requests = new List<string>();
		HttpListener listener;
		TcpListener front;

		// the certificate of 127.0.0.1 the front opens TLS with
		public static readonly X509Certificate2 Certificate = X509Certificate2.CreateFromPem(Pem("localhost.crt"), Pem("localhost.key"));

		public int Port { get; private set; }
		// what the game's config names: host and port (GeneralConfig devServer/prodServer, checkConnectionUrl)
		public string Address { get { return "127.0.0.1:" + Port; } }

		// status.json: the lowest app version allowed, and the intervals that override the game's config
		public string RequiredVersion = "1.0";
		public bool ForceUpdate;
		public float HeartInterval = 30f;
		public float SaveInterval = 10f;

		public Server(int port = 0)
		{
			Port = port > 0 ? port : FreePort();
		}

		public Server Start()
		{
			int inner = FreePort();
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + inner + "/");
			listener.Start();
			front = new TcpListener(IPAddress.Loopback, Port);
			front.Start();
			var current = listener;
			var currentFront = front;
			Task.Run(() => Serve(current));
			Task.Run(() => Front(currentFront, inner));
			return this;
		}

		public void Stop()
		{
			if (listener == null) return;
			var current = listener;
			listener = null;
			front.Stop();
			try { current.Close(); } catch (ObjectDisposedException) { }
		}

		public void Dispose() { Stop(); }

		// "controller/action" (or "status.json") of each request answered, in order
		public string[] Requests { get { lock (sync) return requests.ToArray(); } }

		// the profile stored for a social user id, or null
		public string GetProfile(string userId)
		{
			lock (sync)
			{
				Account account;
				return accounts.TryGetValue(userId, out account) ? account.Profile : null;
			}
		}

		#region Serving
		async Task Serve(HttpListener current)
		{
			while (current.IsListening)
			{
				HttpListenerContext context;
				try { context = await current.GetContextAsync().ConfigureAwait(false); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e) { Console.Error.WriteLine("[GameServer] " + e); }
			}
		}

		// each connection to the named port: a TLS handshake (its first byte 0x16) is opened, then both kinds go on
		// to the listener
		async Task Front(TcpListener current, int inner)
		{
			while (true)
			{
				TcpClient client;
				try { client = await current.AcceptTcpClientAsync().ConfigureAwait(false); }
				catch (Exception) { return; }
				var relay = Relay(client, inner);
			}
		}

		static async Task Relay(TcpClient client, int inner)
		{
			using (client)
			using (var upstream = new TcpClient())
			{
				try
				{
					Stream stream = client.GetStream();
					var first = new byte[1];
					if (await client.Client.ReceiveAsync(first, SocketFlags.Peek).ConfigureAwait(false) == 1 && first[0] == 0x16)
					{
						var secure = new SslStream(stream);
						await secure.AuthenticateAsServerAsync(Certificate).ConfigureAwait(false);
						stream = secure;
					}
					await upstream.ConnectAsync(IPAddress.Loopback, inner).ConfigureAwait(false);
					var up = upstream.GetStream();
					await Task.WhenAny(stream.CopyToAsync(up), up.CopyToAsync(stream)).ConfigureAwait(false);
				}
				catch (Exception) { }
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Trim('/');
			string body;
			using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			string answer;
			int status = 200;
			lock (sync)
			{
				requests.Add(path);
				if (context.Request.HttpMethod == "GET")
				{
					if (path == "status.json" || path == "") answer = Status();
					else { status = 404; answer = "not found"; }
				}
				else
				{
					answer = Post(path, body);
				}
			}
			var bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.OutputStream.Close();
		}

		string Status()
		{
			return new JObject
			{
				{ "version", new JObject { { "android", RequiredVersion }, { "ios", RequiredVersion }, { "forceUpdate", ForceUpdate } } },
				{ "heartInterval", HeartInterval },
				{ "saveInterval", SaveInterval }
			}.ToString(Formatting.None);
		}

		string Post(string path, string body)
		{
			var parts = path.Split('/');
			if (parts.Length != 2) return Error("ERROR_UNKNOWN_ACTION");
			JObject request;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(body)) { DateParseHandling = DateParseHandling.None })
					request = JObject.Load(reader);
			}
			catch (JsonException) { return Error("ERROR_BAD_REQUEST"); }

			string controller = parts[0].ToLowerInvariant(), action = parts[1].ToLowerInvariant();
			if ((string)request["sign"] != Sign(request, controller, action)) return Error(ERROR_SIGN);
			var p = request["params"] as JObject ?? new JObject();
			switch (controller + "/" + action)
			{
				case "auth/auth": return Auth(p);
				case "data/set": return SetData(p);
				case "ping/ping": return Ping(p);
				case "admin/truncate": return Truncate(p);
				case "payment/check_android": return CheckAndroid(p);
				case "payment/check_ios": return Data(new JObject { { "success", string.IsNullOrEmpty(Text(p, "receipt")) ? 0 : 1 } });
				case "auth/mobile_auth": return MobileAuth(p);
				case "rating/set_score":
				case "feedback/send_mail": return Data(new JObject { { "success", 1 } });
				default: return Error("ERROR_UNKNOWN_ACTION");
			}
		}
		#endregion

		#region Actions
		// social login (platformUserId + platformToken): the user's access token, made at the first one; start
		// check (platformUserId + accessToken): the stored one must match. Either way a new session, which ends
		// the one before: another device's upload with it is ERROR_SESSION_NOT_MATCH.
		string Auth(JObject p)
		{
			string userId = Text(p, "platformUserId");
			if (string.IsNullOrEmpty(userId)) return Error("ERROR_NO_USER");
			Account account;
			accounts.TryGetValue(userId, out account);
			if (p["platformToken"] != null)
			{
				if (string.IsNullOrEmpty(Text(p, "platformToken"))) return Error("ERROR_PLATFORM_TOKEN");
				if (account == null) accounts[userId] = account = new Account { UserId = userId };
				if (account.AccessToken == null) account.AccessToken = NewToken();
			}
			else if (account == null || account.AccessToken != Text(p, "accessToken"))
			{
				return Error(ERROR_ACCESS_TOKEN);
			}
			account.SessionToken = NewToken();
			var data = new JObject();
			if (account.Profile != null) data["profile"] = JObject.Parse(account.Profile);
			return Data(new JObject { { "accessToken", account.AccessToken }, { "sessionToken", account.SessionToken }, { "data", data } });
		}

		string SetData(JObject p)
		{
			var account = ByToken(Text(p, "accessToken"));
			if (account == null) return Error(ERROR_ACCESS_TOKEN);
			if (account.SessionToken != Text(p, "sessionToken")) return Error(ERROR_SESSION_NOT_MATCH);
			try { JObject.Parse(Text(p, "data") ?? ""); }
			catch (JsonException) { return Error("ERROR_DATA"); }
			account.Profile = Text(p, "data");
			account.SessionToken = NewToken();
			return Data(new JObject { { "newSessionToken", account.SessionToken } });
		}

		string Ping(JObject p)
		{
			var account = ByToken(Text(p, "accessToken"));
			return Data(new JObject { { "result", account != null && account.SessionToken == Text(p, "sessionToken") } });
		}

		string Truncate(JObject p)
		{
			var account = ByToken(Text(p, "accessToken"));
			if (account == null) return Error(ERROR_ACCESS_TOKEN);
			account.Profile = null;
			return Data(new JObject { { "success", 1 } });
		}

		// Google Play purchase: signed, purchased (purchaseState 0), with an order; 1 = valid, 2 = that order
		// was already checked, 0 = not valid
		string CheckAndroid(JObject p)
		{
			JObject purchase = null;
			try { purchase = JObject.Parse(Text(p, "data") ?? ""); }
			catch (JsonException) { }
			string order = purchase != null ? Text(purchase, "orderId") : null;
			if (string.IsNullOrEmpty(Text(p, "signature")) || purchase == null || string.IsNullOrEmpty(order)
				|| string.IsNullOrEmpty(Text(purchase, "productId")) || Text(purchase, "purchaseState") != "0")
				return Data(new JObject { { "success", 0 } });
			return Data(new JObject { { "success", paidOrders.Add(order) ? 1 : 2 } });
		}

		string MobileAuth(JObject p)
		{
			string userId = Text(p, "socialUserId");
			if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(Text(p, "token"))) return Data(new JObject { { "success", 0 } });
			return Data(new JObject { { "success", 1 }, { "uid", userId }, { "authKey", NewToken() }, { "sessionKey", NewToken() }, { "gameXmlUrl", "" } });
		}
		#endregion

		#region Helpers
		Account ByToken(string accessToken)
		{
			if (string.IsNullOrEmpty(accessToken)) return null;
			foreach (var account in accounts.Values)
				if (account.AccessToken == accessToken) return account;
			return null;
		}

		static string Text(JObject o, string key)
		{
			var token = o[key];
			return token == null || token.Type == JTokenType.Null ? null : ValueText(token);
		}

		static string Data(JObject data) { return new JObject { { "data", data } }.ToString(Formatting.None); }
		static string Error(string text) { return new JObject { { "error", new JObject { { "text", text } } } }.ToString(Formatting.None); }
		static string NewToken() { return Guid.NewGuid().ToString("N"); }

		static string Pem(string name)
		{
			using (var reader = new StreamReader(typeof(Server).Assembly.GetManifestResourceStream(name))) return reader.ReadToEnd();
		}

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}
		#endregion

		#region Sign
		// The sign GenerateSign.getSign makes: the request's params merged with the common params (the body less sign
		// and params) and the controller and action of the url, keys sorted as ArrayList.Sort does, "k=v" joined by
		// '&' (a nested object or list by its own sign), MD5 of the UTF-8 text, lowercase hex.
		public static string Sign(JObject body, string controller, string action)
		{
			var all = new JObject();
			var p = body["params"] as JObject;
			if (p != null)
				foreach (var property in p.Properties()) all[property.Name] = property.Value;
			foreach (var property in body.Properties())
				if (property.Name != "sign" && property.Name != "params") all[property.Name] = property.Value;
			all["controller"] = controller.ToLowerInvariant();
			all["action"] = action.ToLowerInvariant();
			return SignOf(all);
		}

		static string SignOf(JToken collection)
		{
			var hash = new StringBuilder();
			var dict = collection as JObject;
			var keys = new ArrayList();
			if (dict != null)
			{
				foreach (var property in dict.Properties()) keys.Add(property.Name);
				keys.Sort();
			}
			else
			{
				foreach (var item in (JArray)collection) keys.Add(item);
			}
			for (int i = 0; i < keys.Count; ++i)
			{
				hash.Append(dict != null ? keys[i] : i);
				hash.Append('=');
				hash.Append(ValueText(dict != null ? dict[(string)keys[i]] : (JToken)keys[i]));
				if (i < keys.Count - 1) hash.Append('&');
			}
			using (var md5 = MD5.Create())
			{
				var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(hash.ToString()));
				var text = new StringBuilder();
				foreach (var b in bytes) text.Append(b.ToString("x2"));
				return text.ToString();
			}
		}

		// a value as the client's StringBuilder.Append writes it
		static string ValueText(JToken value)
		{
			switch (value.Type)
			{
				case JTokenType.Object:
				case JTokenType.Array: return SignOf(value);
				case JTokenType.Integer: return ((long)value).ToString();
				case JTokenType.Float: return ((double)value).ToString();
				case JTokenType.Boolean: return ((bool)value).ToString();
				case JTokenType.Null: return "";
				default: return (string)value;
			}
		}
		#endregion
	}
}
