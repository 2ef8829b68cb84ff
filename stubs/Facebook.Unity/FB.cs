// Stand-in for the Facebook Unity SDK (Facebook.Unity), only the members the game calls (FBSocial).
// No Facebook here: sign-in answers "not logged in" (the login is cancelled) unless a test sets a user
// with FB.SetTestUser. With a user set, login succeeds, shares (kept in FB.Posts) and app requests succeed, and the Graph
// API answers "/me" with that user and lists (friends, albums, groups, scores) as empty; without one,
// every Graph call answers an error. Callbacks run at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
		IEnumerable<string> To { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }
		public string TokenString { get; private set; }

		internal AccessToken(string userId, string tokenString)
		{
			UserId = userId;
			TokenString = tokenString;
		}
	}

	internal class StandInResult : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IEnumerable<string> To { get; set; }
	}

	public static class FB
	{
		private static string testUserId;
		private static string testToken;
		private static string testUserName;

		public static bool IsInitialized { get; private set; }

		// Stand-in only: the links shared (ShareLink, FeedShare) while logged in, in order.
		public static readonly List<string> Posts = new List<string>();

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		/// <summary>
		/// This stub returns a fixed id, while the SDK returns the app id set in the project's
		/// Facebook settings.
		/// </summary>
		public static string AppId
		{
			get { return "stand-in-app"; }
		}

		// Stand-in only: the account a later login signs in as (null: logins are cancelled).
		public static void SetTestUser(string userId, string tokenString, string firstName = "Test")
		{
			testUserId = userId;
			testToken = tokenString;
			testUserName = firstName;
			if (userId == null)
			{
				AccessToken.CurrentAccessToken = null;
			}
		}

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		/// <summary>
		/// Empty in this stub, while the SDK logs an app activation event for the app.
		/// </summary>
		public static void ActivateApp()
		{
		}

		/// <summary>
		/// The permissions are ignored here and no login dialog opens: a login grants the test user
		/// or is cancelled, unlike the SDK, which asks the user for the listed permissions.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(callback);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
		{
			Console.WriteLine("[FB stand-in] " + method + " " + query);
			var result = new StandInResult();
			if (!IsLoggedIn)
			{
				result.Error = "not logged in";
				result.RawResult = "{\"error\":{\"message\":\"not logged in\"}}";
			}
			else if (query.StartsWith("/me?") || query == "/me")
			{
				result.RawResult = JsonConvert.SerializeObject(new Dictionary<string, object>
				{
					{ "id", testUserId },
					{ "first_name", testUserName ?? string.Empty },
					{ "last_name", string.Empty }
				});
			}
			else if (method == HttpMethod.POST)
			{
				result.RawResult = "{\"id\":\"" + Guid.NewGuid().ToString("N") + "\"}";
			}
			else if (query.StartsWith("/?ids="))
			{
				result.RawResult = "{}";
			}
			else
			{
				result.RawResult = "{\"data\":[]}";
			}
			if (callback != null)
			{
				callback(result);
			}
		}

		/// <summary>
		/// Only the link is kept. Title, description and photo are ignored, and no share dialog
		/// opens as it does in the SDK.
		/// </summary>
		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			Share(contentURL, callback);
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
			Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			Share(link, callback);
		}

		/// <summary>
		/// Message, filters, excluded ids, limit, data and title are ignored and no request dialog
		/// is shown. The recipients come back exactly as given.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			var result = new StandInResult();
			if (IsLoggedIn)
			{
				result.RawResult = "{}";
				result.To = to != null ? to.ToList() : new List<string>();
			}
			else
			{
				result.Cancelled = true;
				result.RawResult = "{\"cancelled\":true}";
			}
			if (callback != null)
			{
				callback(result);
			}
		}

		private static void LogIn(FacebookDelegate<ILoginResult> callback)
		{
			var result = new StandInResult();
			if (testUserId != null)
			{
				AccessToken.CurrentAccessToken = new AccessToken(testUserId, testToken ?? string.Empty);
				result.RawResult = "{\"user_id\":\"" + testUserId + "\"}";
			}
			else
			{
				result.Cancelled = true;
				result.RawResult = "{\"cancelled\":true}";
			}
			Console.WriteLine("[FB stand-in] login " + (result.Cancelled ? "cancelled (no test user)" : "as " + testUserId));
			if (callback != null)
			{
				callback(result);
			}
		}

		private static void Share(Uri link, FacebookDelegate<IShareResult> callback)
		{
			var result = new StandInResult();
			if (IsLoggedIn)
			{
				Posts.Add(link != null ? link.ToString() : string.Empty);
				result.RawResult = "{\"postId\":\"" + Guid.NewGuid().ToString("N") + "\"}";
			}
			else
			{
				result.Cancelled = true;
				result.RawResult = "{\"cancelled\":true}";
			}
			if (callback != null)
			{
				callback(result);
			}
		}
	}
}
