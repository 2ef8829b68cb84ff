/*
 * Implements ISocial on top of the Facebook Unity SDK, covering init and login, Graph API reads of
 * the player, friends, groups and score, plus wall posts, shares, invites and photo albums. Every
 * network call is asynchronous and reports only through caller-supplied callbacks. Graph responses
 * pass through TryGetJson, which folds SDK errors, cancellations, file-error bodies and non-object
 * JSON into one failure path. User objects are mapped to SocialUserInfo by ParseUser. Several
 * operations report failure by passing an empty array, zero, null, false or a fallback profile to
 * the success callback instead of calling an error callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

namespace Assets.Scripts.Social
{
    public class FBSocial : ISocial
    {
        #region Constants

        /// <summary>
        /// Field list shared by every profile request; it asks for a 200 by 200 picture, which
        /// ParseUser reads from picture.data.url.
        /// </summary>
        private const string PROFILE_FIELDS = "id,first_name,last_name,picture.width(200).height(200)";
        /// <summary>
        /// These are locale keys, not display text; both are resolved through Locale each time an
        /// invite is sent.
        /// </summary>
        private const string INVITE_TITLE = "FB_INVITE_TITLE";
        private const string INVITE_MESSAGE = "FB_INVITE_MESSAGE";
        /// <summary>
        /// Page size for the friends and groups requests, and the default for GetAllFriends when
        /// limit is zero or negative.
        /// </summary>
        private const int FRIENDS_LIMIT = 1000;

        #endregion

        #region Init / Login

        //начало инициализации, передали колбек, вызвать его, когда закончить иниц
        public void Init(Action<string> initAction)
        {
            // If already initialized, activates the app and reports success synchronously, before
            // Init returns.
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                initAction.Invoke(Status.SUCCESS);
                return;
            }

            // Otherwise the callback runs when the SDK finishes, and IsInitialized is checked
            // again because completion alone does not mean success.
            FB.Init(() =>
            {
                if (FB.IsInitialized)
                {
                    FB.ActivateApp();
                    initAction.Invoke(Status.SUCCESS);
                }
                else
                {
                    Debug.LogError("fb: init failed");
                    initAction.Invoke(Status.ERROR);
                }
            });
        }

        public void Login(Action<string> loginAction)
        {
            var permissions = new List<string>();
            permissions.Add("public_profile");
            // Asks only for public_profile and maps the boolean login result onto Status strings.
            LoginWithReadPermissions(permissions, result => loginAction(result ? Status.SUCCESS : Status.ERROR));
        }

        public void LoginWithReadPermissions(List<string> permissions, Action<bool> callback)
        {
            // Success needs a clean result and also an active session afterwards; IsLoginResultOk
            // checks both.
            FB.LogInWithReadPermissions(permissions, result => callback(IsLoginResultOk(result)));
        }

        public void LoginWithPublishPermissions(List<string> permissions, Action<bool> callback)
        {
            FB.LogInWithPublishPermissions(permissions, result => callback(IsLoginResultOk(result)));
        }

        public bool IsLoggedIn()
        {
            // All three checks must pass before UserId and AccessToken dereference the current
            // token.
            return FB.IsInitialized && FB.IsLoggedIn && Facebook.Unity.AccessToken.CurrentAccessToken != null;
        }

        public string UserId()
        {
            // Returns an empty string, not null, when there is no session.
            return IsLoggedIn() ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId : string.Empty;
        }

        public string AccessToken()
        {
            return IsLoggedIn() ? Facebook.Unity.AccessToken.CurrentAccessToken.TokenString : string.Empty;
        }

        public string GetAppId()
        {
            return FB.AppId;
        }

        public string GetSocialName()
        {
            return "fb";
        }

        //выход из аккаунта
        public void Logout()
        {
            // Guarded so that calling before init or while logged out does nothing.
            if (FB.IsInitialized && FB.IsLoggedIn)
            {
                FB.LogOut();
            }
        }

        #endregion

        #region Friends / Profiles

        public void GetAppFriends(Action<string[]> onSuccess, Action<string> onError)
        {
            // Requests only ids; they can be passed to GetUserProfiles to fetch full profiles.
            FB.API("/me/friends?fields=id&limit=" + FRIENDS_LIMIT, HttpMethod.GET, result =>
            {
                Hashtable json;
                if (!TryGetJson(result, out json, onError))
                {
                    return;
                }
                var ids = new List<string>();
                // A missing or non-array data field gives an empty id list rather than an error.
                var data = json["data"] as ArrayList;
                if (data != null)
                {
                    foreach (var item in data)
                    {
                        var friend = item as Hashtable;
                        if (friend != null && friend.ContainsKey("id"))
                        {
                            ids.Add(friend["id"].ToString());
                        }
                    }
                }
                onSuccess(ids.ToArray());
            });
        }

        //Получить информацию о любых пользователях
        public void GetUserProfiles(string[] ids, Action<SocialUserInfo[]> onSuccess, Action<string> onError)
        {
            // Null or empty input succeeds immediately with an empty array and makes no request.
            if (ids == null || ids.Length == 0)
            {
                onSuccess(new SocialUserInfo[0]);
                return;
            }

            // One batched request, where ids 1 and 2 give /?ids=1,2&fields=... The response is an
            // object keyed by user id, so each value is parsed as a user, and values that cannot
            // be parsed are dropped.
            FB.API("/?ids=" + string.Join(",", ids) + "&fields=" + PROFILE_FIELDS, HttpMethod.GET, result =>
            {
                Hashtable json;
                if (!TryGetJson(result, out json, onError))
                {
                    return;
                }
                var users = new List<SocialUserInfo>();
                foreach (DictionaryEntry entry in json)
                {
                    var user = ParseUser(entry.Value as Hashtable);
                    if (user != null)
                    {
                        users.Add(user);
                    }
                }
                onSuccess(users.ToArray());
            });
        }

        //Получить информацию о друзьях
        public void GetAppFriendsProfiles(string[] ids, Action<SocialUserInfo[]> onSuccess, Action<string> onError)
        {
            // Same request as GetUserProfiles; friendship is not checked here.
            GetUserProfiles(ids, onSuccess, onError);
        }

        public void GetMyProfile(Action<SocialUserInfo> onSuccess)
        {
            FB.API("/me?fields=" + PROFILE_FIELDS, HttpMethod.GET, result =>
            {
                Hashtable json;
                // Failure still calls onSuccess with EmptyPlayerProfile, as does a response
                // without an id, so the caller always receives a profile object.
                if (!TryGetJson(result, out json, null))
                {
                    onSuccess(SocialUserInfo.EmptyPlayerProfile);
                    return;
                }
                onSuccess(ParseUser(json) ?? SocialUserInfo.EmptyPlayerProfile);
            });
        }

        public void GetAllFriends(Action<SocialUserInfo[]> onSuccess, int limit, Action<string> onError)
        {
            // A limit of zero or less means FRIENDS_LIMIT; a limit of 50 requests 50.
            var count = limit > 0 ? limit : FRIENDS_LIMIT;
            FB.API("/me/friends?fields=" + PROFILE_FIELDS + "&limit=" + count, HttpMethod.GET, result =>
            {
                Hashtable json;
                if (!TryGetJson(result, out json, onError))
                {
                    return;
                }
                var users = new List<SocialUserInfo>();
                var data = json["data"] as ArrayList;
                if (data != null)
                {
                    foreach (var item in data)
                    {
                        var user = ParseUser(item as Hashtable);
                        if (user != null)
                        {
                            users.Add(user);
                        }
                    }
                }
                onSuccess(users.ToArray());
            });
        }

        public void InviteFriends(Action<string[]> inviteAction, Action<string> errorAction, string[] userIds)
        {
            // Sends the request to the given userIds, with no filters or excluded ids and empty
            // data; OnAppRequest handles the dialog result.
            FB.AppRequest(Locale.Instance.GetLocale(INVITE_MESSAGE), userIds, null, null, null, string.Empty,
                Locale.Instance.GetLocale(INVITE_TITLE), result => OnAppRequest(result, inviteAction, errorAction));
        }

        public void CallNativeInvite(string[] excludedIds, Action<string[]> successAction, Action<string> errorAction)
        {
            // Same request without fixed recipients, so the dialog picks them, with excludedIds
            // kept out of the choice.
            FB.AppRequest(Locale.Instance.GetLocale(INVITE_MESSAGE), null, null, excludedIds, null, string.Empty,
                Locale.Instance.GetLocale(INVITE_TITLE), result => OnAppRequest(result, successAction, errorAction));
        }

        private void OnAppRequest(IAppRequestResult result, Action<string[]> successAction, Action<string> errorAction)
        {
            // A null result, error text or cancellation all take this branch.
            if (result == null || !string.IsNullOrEmpty(result.Error) || result.Cancelled)
            {
                if (errorAction != null)
                {
                    // A null result is reported as "cancelled" as well, and otherwise the SDK
                    // error text is passed on.
                    errorAction(result == null || result.Cancelled ? "cancelled" : result.Error);
                }
                // successAction still runs with an empty array after an error, so success handlers
                // must accept an empty result.
                successAction(new string[0]);
                return;
            }
            // Passes the recipient ids reported by the dialog, or an empty array when none are
            // reported.
            successAction(result.To != null ? result.To.ToArray() : new string[0]);
        }

        #endregion

        #region Groups / Score / Wall

        public void JoinGroup(int groupId, Action<int> callback, Action<string> onError)
        {
            // Graph API не даёт вступить в группу: открываем страницу группы
            string url = GameController.ConfigManager.GeneralSettings.fbGroupUrl;
            // Without a configured URL nothing is opened, and only onError, if given, is told.
            if (string.IsNullOrEmpty(url))
            {
                if (onError != null)
                {
                    onError("group url is empty");
                }
                return;
            }
            Application.OpenURL(url);
            // Reports 1 as soon as the page has been opened, without checking membership.
            callback(1);
        }

        public void IsGroupMember(int groupId, Action<int> callback, Action<string> onError)
        {
            // Compares each returned group id as a string with groupId, for example "123" against
            // 123. It reports 1 on the first match and 0 otherwise; a failed request reports only
            // through onError.
            FB.API("/me/groups?fields=id&limit=" + FRIENDS_LIMIT, HttpMethod.GET, result =>
            {
                Hashtable json;
                if (!TryGetJson(result, out json, onError))
                {
                    return;
                }
                var data = json["data"] as ArrayList;
                var id = groupId.ToString();
                if (data != null)
                {
                    foreach (var item in data)
                    {
                        var group = item as Hashtable;
                        if (group != null && group.ContainsKey("id") && group["id"].ToString() == id)
                        {
                            callback(1);
                            return;
                        }
                    }
                }
                callback(0);
            });
        }

        public void GetScore(Action<int> callback)
        {
            FB.API("/me/scores", HttpMethod.GET, result =>
            {
                Hashtable json;
                // Any request failure reports 0, which the caller cannot tell apart from a real
                // score of zero.
                if (!TryGetJson(result, out json, null))
                {
                    callback(0);
                    return;
                }
                var data = json["data"] as ArrayList;
                int score = 0;
                if (data != null && data.Count > 0)
                {
                    // Only the first entry of data is read.
                    var item = data[0] as Hashtable;
                    if (item != null && item.ContainsKey("score"))
                    {
                        // A non-numeric score leaves the result at 0, because TryParse writes 0
                        // when it fails.
                        int.TryParse(item["score"].ToString(), out score);
                    }
                }
                callback(score);
            });
        }

        public void WallPost(string message, string attach, Action<string> callback)
        {
            // The message is always sent, empty when null; a link is added only when attach is
            // non-empty.
            var form = new Dictionary<string, string>();
            form.Add("message", message ?? string.Empty);
            if (!string.IsNullOrEmpty(attach))
            {
                form.Add("link", attach);
            }
            FB.API("/me/feed", HttpMethod.POST, result =>
            {
                Hashtable json;
                // Success means the response decoded to a JSON object with no error; the body is
                // otherwise ignored.
                callback(TryGetJson(result, out json, null) ? Status.SUCCESS : Status.ERROR);
            }, form);
        }

        #endregion

        #region Share / Albums

        public void FeedShare(string toId, string link, string linkName, string linkCaption, string linkDescription,
            string picture, string mediaSource, Action<bool> callback)
        {
            // Empty or non-absolute URLs reach the SDK as null through ToUri instead of failing
            // here.
            FB.FeedShare(toId, ToUri(link), linkName, linkCaption, linkDescription, ToUri(picture), mediaSource,
                result => callback(IsResultOk(result)));
        }

        public void ShareLink(string contentUrl, string contentTitle, string contentDescription, string photoURL, Action<bool> callback)
        {
            FB.ShareLink(ToUri(contentUrl), contentTitle, contentDescription, ToUri(photoURL),
                result => callback(IsResultOk(result)));
        }

        public void GetUserAlbums(Action<AlbumSocialInfo[]> callback)
        {
            FB.API("/me/albums?fields=id,name,created_time", HttpMethod.GET, result =>
            {
                // A failed request or an error body gives an empty album array; parsing of good
                // responses is left to FBAlbumParser.
                if (!IsResultOk(result) || ErrorChecker.IsErrorForFile(result.RawResult))
                {
                    callback(new AlbumSocialInfo[0]);
                    return;
                }
                callback(FBAlbumParser.ParseAlbums(result.RawResult));
            });
        }

        public void CreateAlbum(string name, string caption, Action<AlbumSocialInfo> callback)
        {
            var form = new Dictionary<string, string>();
            form.Add("name", name);
            form.Add("message", caption ?? string.Empty);
            FB.API("/me/albums", HttpMethod.POST, result =>
            {
                if (!IsResultOk(result) || ErrorChecker.IsErrorForFile(result.RawResult))
                {
                    // null is the only failure signal the caller gets.
                    callback(null);
                    return;
                }
                callback(FBAlbumParser.ParseAlbum(result.RawResult, name));
            }, form);
        }

        public void PublishToAlbum(string albumId, PhotoData photoData, Action<bool> callback)
        {
            // Rejects missing photo data or an empty URL locally, before any request is made.
            if (photoData == null || string.IsNullOrEmpty(photoData.url))
            {
                callback(false);
                return;
            }
            var form = new Dictionary<string, string>();
            form.Add("url", photoData.url);
            form.Add("message", photoData.message ?? string.Empty);
            // Posts the photo by URL to the album's photos edge with the message, reporting the
            // combined success check as a boolean.
            FB.API("/" + albumId + "/photos", HttpMethod.POST, result =>
            {
                callback(IsResultOk(result) && !ErrorChecker.IsErrorForFile(result.RawResult));
            }, form);
        }

        #endregion

        #region Helpers

        private static bool IsResultOk(IResult result)
        {
            // Shared success test: a non-null result with no error text that was not cancelled.
            return result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled;
        }

        private static bool IsLoginResultOk(ILoginResult result)
        {
            if (!IsResultOk(result))
            {
                Debug.Log("fb: login failed " + (result != null ? result.Error : "no result"));
                return false;
            }
            // A clean result is not enough; the SDK must also report an active session.
            return FB.IsLoggedIn;
        }

        /// <summary>
        /// Single gate for Graph responses. It returns true only with a decoded JSON object;
        /// otherwise it logs, passes the error text to onError when given, and leaves json null.
        /// </summary>
        private static bool TryGetJson(IResult result, out Hashtable json, Action<string> onError)
        {
            json = null;
            if (IsResultOk(result) && !ErrorChecker.IsErrorForFile(result.RawResult))
            {
                // A body that decodes to an array or a scalar also counts as a failure, because
                // the as-cast yields null.
                json = JSON.JsonDecode(result.RawResult) as Hashtable;
            }
            if (json == null)
            {
                // Error text is "no result" for a null result, the SDK error when present, and
                // otherwise the raw body, which covers file-error bodies and undecodable JSON.
                var error = result == null ? "no result" : (string.IsNullOrEmpty(result.Error) ? result.RawResult : result.Error);
                Debug.Log("fb: graph error " + error);
                if (onError != null)
                {
                    onError(error);
                }
                return false;
            }
            return true;
        }

        private static SocialUserInfo ParseUser(Hashtable user)
        {
            // Returns null for a missing object or one without an id; the callers drop such
            // entries, and GetMyProfile substitutes the empty profile.
            if (user == null || !user.ContainsKey("id"))
            {
                return null;
            }
            string photo = string.Empty;
            // A missing picture or picture.data.url leaves the photo as an empty string.
            var picture = user["picture"] as Hashtable;
            if (picture != null)
            {
                var pictureData = picture["data"] as Hashtable;
                if (pictureData != null && pictureData.ContainsKey("url"))
                {
                    photo = pictureData["url"].ToString();
                }
            }
            // The same URL fills both photo arguments, and missing first or last names become
            // empty strings.
            return new SocialUserInfo(user["id"].ToString(), photo, photo,
                user.ContainsKey("first_name") ? user["first_name"].ToString() : string.Empty,
                user.ContainsKey("last_name") ? user["last_name"].ToString() : string.Empty);
        }

        private static Uri ToUri(string url)
        {
            Uri uri;
            // Only absolute URLs are kept; empty or relative strings become null.
            return !string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri : null;
        }

        #endregion
    }
}
