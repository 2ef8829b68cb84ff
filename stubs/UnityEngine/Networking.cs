// Stand-in for the Unity engine (UnityEngine.Networking.UnityWebRequest and the older WWW built on it), written
// for this project: real HTTP through HttpClient, finishing in the background and seen by the player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UploadHandlerRaw
	{
		public UploadHandlerRaw(byte[] data) { this.data = data; }
		public byte[] data { get; private set; }
	}

	public class DownloadHandler
	{
		public byte[] data { get; internal set; }
		public string text { get { return data != null ? Encoding.UTF8.GetString(data) : null; } }
	}

	/// <summary>
	/// Unlike Unity's class, this one has no webRequest property, so a caller holding only the
	/// operation cannot reach the request.
	/// </summary>
	public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = Trusted });
		static X509Certificate2 localServer;
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		UnityWebRequestAsyncOperation operation;

		readonly string url, method;

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UploadHandlerRaw uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return operation != null && operation.isDone; } }
		public void SetRequestHeader(string name, string value) { headers[name] = value; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			operation = new UnityWebRequestAsyncOperation();
			var request = new HttpRequestMessage(new HttpMethod(method), url);
			if (uploadHandler != null) request.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
			foreach (var h in headers)
				if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
				{
					request.Content.Headers.Remove(h.Key);
					request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			var task = Send(request);
			PlayerLoop.pollers.Add(() =>
			{
				if (!task.IsCompleted) return false;
				operation.Complete();
				return true;
			});
			return operation;
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (var response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
				{
					responseCode = (long)response.StatusCode;
					// A request sent with no download handler gets one here and keeps its body,
					// whereas in Unity the handler stays null and the body is dropped.
					if (downloadHandler == null) downloadHandler = new DownloadHandler();
					downloadHandler.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e is OperationCanceledException ? "Request aborted" : "Cannot connect to destination host"; }
		}

		public void Dispose() { cancel.Cancel(); }

		// the device's trust: the system's roots, and the game server stand-in's certificate (GameServer/localhost.crt)
		// as a root installed on it; the host name is checked as ever
		static bool Trusted(HttpRequestMessage message, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors errors)
		{
			if (errors != SslPolicyErrors.RemoteCertificateChainErrors) return errors == SslPolicyErrors.None;
			if (localServer == null)
				using (var reader = new StreamReader(typeof(UnityWebRequest).Assembly.GetManifestResourceStream("localhost.crt")))
					localServer = X509Certificate2.CreateFromPem(reader.ReadToEnd());
			using (var own = new X509Chain())
			{
				own.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
				own.ChainPolicy.CustomTrustStore.Add(localServer);
				own.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
				return own.Build(certificate);
			}
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.Networking;

	// the old request class: a GET, or a POST when there is data; a coroutine can yield it until it is done
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest request;
		Texture2D picture;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			request = new UnityWebRequest(url, postData == null ? "GET" : "POST") { downloadHandler = new DownloadHandler() };
			if (postData != null) request.uploadHandler = new UploadHandlerRaw(postData);
			if (headers != null) foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
			request.SendWebRequest();
		}

		public override bool keepWaiting { get { return !isDone; } }
		public bool isDone { get { return request.isDone; } }
		public string error { get { return isDone && request.error != null ? request.error.Replace("HTTP/1.1 ", "") : null; } }
		public byte[] bytes { get { return isDone ? request.downloadHandler.data ?? new byte[0] : new byte[0]; } }
		public string text { get { return isDone ? request.downloadHandler.text ?? "" : ""; } }

		// pixels are not decoded here: a blank texture of the picture's size (a PNG's header), else Unity's 8x8
		public Texture2D texture
		{
			get
			{
				if (picture != null) return picture;
				var data = bytes;
				// Only PNG data is sized. A JPG, which Unity would decode at its own size, gets
				// the 8x8 size here like any other data.
				bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
				int width = png ? data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19] : 8;
				int height = png ? data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23] : 8;
				return picture = new Texture2D(width, height);
			}
		}

		public void Dispose() { request.Dispose(); }
	}
}
