/*
 * Wraps the Social singleton for the game: it keeps a cache of friend ids and user profiles, runs
 * login and logout, and sends sharing and album publishing through a publish-permission check.
 * Friend ids fetched by GetAppFriends feed GetAppProfiles, which replaces the profile cache;
 * GetUserProfiles adds to that cache and GetProfile reads from it. Each share, album creation and
 * photo publish checks socialData.isPublishPermissions first and, if it is unset, asks for publish
 * permission before calling Social. Results come back through callbacks, and login, logout and
 * permission changes are written to GameController.UserData.socialData followed by Invalidate().
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Social;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using UnityEngine;
using System.Linq;

namespace Assets.Scripts.Social
{
    /// <summary>
    /// Lazy singleton. The constructor also registers itself as the instance, so constructing one
    /// directly replaces the current instance and its caches.
    /// </summary>
    public class SocialHelper
    {
        private static SocialHelper _instance;

        public event Action OnLogout;

        /// <summary>
        /// Profile cache searched by GetProfile. GetAppProfiles replaces it wholesale and
        /// GetUserProfiles appends to it, so repeated fetches can hold the same id more than once;
        /// GetProfile then returns the first match.
        /// </summary>
        private List<SocialUserInfo> profiles;
        /// <summary>
        /// Ids of friends who use the app. Each successful GetAppFriends replaces this list, and
        /// GetAppProfiles uses it as its input.
        /// </summary>
        private List<string> appFriends;

        public SocialHelper() {
            _instance = this;
            profiles = new List<SocialUserInfo>();
            appFriends = new List<string>();
        }

        /// <summary>
        /// ls refers to appFriends itself, not a copy, so the user's own id is added to the stored
        /// list and stays there. The Contains check keeps it from being added twice on later calls.
        /// Example: friends [a, b] and own id c return [a, b, c], and appFriends is then [a, b, c]
        /// as well.
        /// </summary>
        public string[] GetFriedsIdsFromRating() {
            List<string> ls = appFriends;
            if (!ls.Contains(Social.Instance.SocialUserId())) {
                ls.Add(Social.Instance.SocialUserId());
            }
            return ls.ToArray();
        }

        /// <summary>
        /// Builds a new, empty instance on first access, or on the first access after Destroy has
        /// cleared the reference.
        /// </summary>
        public static SocialHelper Instance {
            get {
                if (_instance == null) {
                    _instance = new SocialHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Only the static reference is cleared. The next Instance access builds a fresh helper
        /// with empty caches, and OnLogout subscribers on the old object do not carry over.
        /// </summary>
        public void Destroy()
        {
            _instance = null;
        }

        /// <summary>
        /// Linear search by exact id. When the id is absent it logs a warning and returns null, so
        /// callers must handle null.
        /// </summary>
        public SocialUserInfo GetProfile(string suid)
        {
            for (var i = 0; i < profiles.Count; i++)
            {
                if (profiles[i].Id == suid)
                {
                    return profiles[i];
                }
            }
            Debug.LogWarning("profile not found from yser : " + suid);
            return null;
        }


        public void Init(string socialName, Action completeInitAction = null)
        {
            Social.Instance.Init(socialName, completeInitAction);
        }

        /// <summary>
        /// In both branches loginAction runs before GameController.instance.LoginToSocial, and
        /// LoginToSocial is called only on success.
        /// </summary>
        public void Login(Action<bool> loginAction)
        {
            // The "vk" login reports a string result. Only the exact "success" value, which is the
            // same as Status.SUCCESS, counts as success.
            if (Social.Instance.GetSocialName() == "vk")
            {
                Social.Instance.Login(s =>
                {
                    if (s == "success")
                    {
                        loginAction(true);
                        GameController.instance.LoginToSocial();
                    }
                    else
                    {
                        loginAction(false);
                    }
                });
            }
            else {
                // Other networks reset the stored publish flag before a read-permission login, so
                // any later share asks for publish permission again.
                GameController.UserData.socialData.isPublishPermissions = false;
                GameController.UserData.socialData.Invalidate();
                var permissions = new List<string>();
                permissions.Add("user_photos");
                Social.Instance.LoginWithReadPermissions(permissions, (b) =>
                {
                    loginAction(b);
                    if (b)
                    {
                        GameController.instance.LoginToSocial();
                    }
                });
            }
        }

        public bool IsLoggedIn()
        {
            return Social.Instance.IsLoggedIn();
        }

        /// <summary>
        /// The network session ends first, then the saved social data is flagged and invalidated.
        /// Only after that are OnLogout subscribers notified and the analytics event sent.
        /// </summary>
        public void LogOut()
        {
            Social.Instance.LogOut();
            GameController.UserData.socialData.isPublishPermissions = false;
            GameController.UserData.socialData.wasLogout = true;
            GameController.UserData.socialData.Invalidate();
            OnLogout.SafeInvoke();
            GAHelper.Instance.DesignEvent("LogoutFB");
        }

        /// <summary>
        /// On success the friend list is replaced, not merged. The write goes through _instance
        /// rather than this, so the result lands on whatever instance is current when the reply
        /// arrives.
        /// </summary>
        public void GetAppFriends(Action<SocialStatus> callback = null)
        {
            Social.Instance.GetAppFriends((string[] appIds) => {
                _instance.appFriends = new List<string>(appIds);
                if (callback!=null)
                    callback(SocialStatus.Ok);
            }, error => {
                Debug.Log(error);
                if (callback != null)
                    callback(SocialStatus.Error);
            });
        }

        public void AppInvite(string[] inviteIds, Action<string[]> invitedIds, Action<string> errorAction) {
            Social.Instance.AppInvite(invitedIds, errorAction, inviteIds);
        }

        public void CallNativeInvite(string[] excludedIds, Action<string[]> successAction, Action<string> errorAction = null)
        {
            Social.Instance.CallNativeInvite(excludedIds, successAction, errorAction);
        }

        /// <summary>
        /// Requests profiles for the ids currently in appFriends, so GetAppFriends should finish
        /// first; an empty list sends an empty array. The result replaces the profile cache.
        /// </summary>
        public void GetAppProfiles(Action<SocialStatus> callback)
        {
            Social.Instance.GetAppFriendsProfiles(appFriends.ToArray(), result =>
            {
                profiles = new List<SocialUserInfo>(result);
                // For "fb" the user's own profile is fetched separately and appended before the
                // callback runs. Other networks report Ok as soon as the friend profiles are
                // stored.
                if (Social.Instance.GetSocialName() == "fb")
                {
                    Social.Instance.GetMyProfile(userProfile =>
                    {
                        profiles.Add(userProfile);
                        if (callback != null)
                            callback.Invoke(SocialStatus.Ok);
                    });
                }
                else
                {
                    if (callback != null)
                        callback.Invoke(SocialStatus.Ok);
                }
            }, error =>
            {
                Debug.Log(error);
                if (callback != null)
                    callback(SocialStatus.Error);
            });
        }

        /// <summary>
        /// Fetched profiles are appended without removing duplicates. Concat plus ToList builds a
        /// new list instead of changing the old one in place.
        /// </summary>
        public void GetUserProfiles(string[] userIds, Action<SocialStatus> callback)
        {
            Social.Instance.GetUserProfiles(userIds, result =>
            {
                var list = new List<SocialUserInfo>(result);
                profiles = Enumerable.Concat(profiles, list).ToList();
                if (callback != null)
                    callback.Invoke(SocialStatus.Ok);
            }, error =>
            {
                Debug.Log(error);
                if (callback != null)
                    callback(SocialStatus.Error);
            });
        }

        public string GetAccessToken()
        {
            return Social.Instance.AccessToken();
        }
        public string GetSocialUserId()
        {
            return Social.Instance.SocialUserId();
        }

        public string GetAppId()
        {
            return Social.Instance.GetAppId();
        }

        public void GetFriends(Action<SocialUserInfo[]> onSuccess, Action<string> onError = null)
        {
            Social.Instance.GetAllFriends(onSuccess, onError);
        }

        
        public void IsGroupMember(int groupId, Action<int> onSuccess, Action<string> onError = null)
        {
            Social.Instance.IsGroupMember(groupId, onSuccess, onError);
        }

        public void JoinGroup(int groupId, Action<int> onSuccess, Action<string> onError = null)
        {
            Social.Instance.JoinGroup(groupId, onSuccess, onError);
        }

        public void WallPost(string message, string attach, Action<string> callback)
        {
            Social.Instance.WallPost(message, attach, callback);
        }

        /// <summary>
        /// Reads the feed post config by id, localizes its name, caption and description, and
        /// passes a null link. FeedShare then applies the permission check.
        /// </summary>
        public void SharePostFeed(int postId, Action<bool> callback)
        {
            FeedPost post = GameController.ConfigManager.SocialConfig.GetFeedPost(postId);
            FeedShare(null, Locale.Instance.GetLocale(post.linkName),
                Locale.Instance.GetLocale(post.linkCaption),
                Locale.Instance.GetLocale(post.linkDescription),
                post.picture, post.mediasource, callback);
        }

        public void ShareLinkFeed(int postId, Action<bool> callback)
        {
            ShareLinkPost post = GameController.ConfigManager.SocialConfig.GetShareLinkPost(postId);
            ShareLink(null, Locale.Instance.GetLocale(post.contentTitle),
                Locale.Instance.GetLocale(post.contentDescription), post.photoUrl, callback);
        }

        /// <summary>
        /// Shares to the feed as the current user id. Without a stored publish permission it
        /// requests one first. A refusal logs an error and calls callback(false) without sharing;
        /// otherwise both branches make the same Social.FeedShare call.
        /// </summary>
        public void FeedShare(string link, string linkName, string linkCaption, string linkDescription,
            string picture, string mediaSource, Action<bool> callback)
        {
            if (!GameController.UserData.socialData.isPublishPermissions)
            {
                LoginWithPublishPermission((result) =>
                {
                    if (!result)
                    {
                        Debug.LogError("user not make publish permission");
                        callback(false);
                        return;
                    }
                    Social.Instance.FeedShare(GetSocialUserId(), link, linkName, linkCaption, linkDescription,
                        picture, mediaSource, callback);
                });
            }
            else
            {
                Social.Instance.FeedShare(GetSocialUserId(), link, linkName, linkCaption, linkDescription,
                       picture, mediaSource, callback);
            }
            
        }

        /// <summary>
        /// The localized description is a format string, and the universal app link fills its {0}
        /// slot. For example, a description "Play now: {0}" with link L becomes "Play now: L".
        /// isLink chooses between a share-link post and a feed post.
        /// </summary>
        public void ShareWithUniversalLink(int postId, bool isLink, Action<bool> callback)
        {
            string universalApkLink = GameController.ConfigManager.SocialConfig.GetUniversalAppLink();
            if (isLink)
            {
                ShareLinkPost post = GameController.ConfigManager.SocialConfig.GetShareLinkPost(postId);
                ShareLink(null, Locale.Instance.GetLocale(post.contentTitle),
                    string.Format(Locale.Instance.GetLocale(post.contentDescription), universalApkLink), post.photoUrl, callback);
            }
            else
            {
                FeedPost post = GameController.ConfigManager.SocialConfig.GetFeedPost(postId);
                FeedShare(null, Locale.Instance.GetLocale(post.linkName),
                    Locale.Instance.GetLocale(post.linkCaption),
                    string.Format(Locale.Instance.GetLocale(post.linkDescription), universalApkLink),
                    post.picture, post.mediasource, callback);
            }
        }

        /// <summary>
        /// Shares only the post's appUrl, with every text and picture field set to the empty
        /// string. isLink picks the config table and the share path, as in ShareWithUniversalLink.
        /// </summary>
        public void ShareWithUniversalLinkUri(int postId, bool isLink, Action<bool> callback) { 
            if (isLink)
            {
                ShareLinkPost post = GameController.ConfigManager.SocialConfig.GetShareLinkPost(postId);
                ShareLink(post.appUrl, string.Empty, string.Empty, string.Empty, callback);
            }
            else
            {
                FeedPost post = GameController.ConfigManager.SocialConfig.GetFeedPost(postId);
                FeedShare(post.appUrl, string.Empty, string.Empty,
                    string.Empty, string.Empty, string.Empty, callback);
            }
        }

        /// <summary>
        /// Uses the same permission flow as FeedShare: it requests publish permission when the
        /// stored flag is unset, reports false on refusal, and otherwise calls Social.ShareLink.
        /// </summary>
        public void ShareLink(string contentUrl, string contentTitle, string contentDescription, string photoURL, Action<bool> callback)
        {
            if (!GameController.UserData.socialData.isPublishPermissions)
            {
                LoginWithPublishPermission((result) =>
                {
                    if (!result)
                    {
                        Debug.LogError("user not make publish permission");
                        callback(false);
                        return;
                    }
                    Social.Instance.ShareLink(contentUrl, contentTitle, contentDescription, photoURL, callback);
                });
            }
            else
            {
                Social.Instance.ShareLink(contentUrl, contentTitle, contentDescription, photoURL, callback);
            }
        }

        /// <summary>
        /// Resolves an album by name. It uses the stored album when the name matches, and otherwise
        /// scans the user's albums for the first exact match. callbAction gets null if nothing
        /// matches, and the found album is not stored here.
        /// </summary>
        private void CheckAlbum(string albumName, Action<AlbumSocialInfo> callbAction)
        {
            if (GameController.UserData.socialData.album == null || GameController.UserData.socialData.album.name!=albumName)
            {
                Social.Instance.GetUserAlbums((infos) =>
                {
                    for (var i = 0; i < infos.Length; i++)
                    {
                        if (infos[i].name == albumName)
                        {
                            callbAction(infos[i]);
                            return;
                        }
                    }
                    callbAction(null);
                });
            }
            else
            {
                callbAction(GameController.UserData.socialData.album);
            }
        }

        /// <summary>
        /// Makes sure publish permission is held before creating the album. A non-null result is
        /// saved as socialData.album and invalidated before callback(true); a null result gives
        /// callback(false).
        /// </summary>
        private void CreateAlbum(string name, string caption, Action<bool> callback)
        {
            if (!GameController.UserData.socialData.isPublishPermissions)
            {
                LoginWithPublishPermission((result) =>
                {
                    if (!result)
                    {
                        Debug.LogError("user not make publish permission");
                        callback(false);
                        return;
                    }
                    Social.Instance.CreateAlbum(name, caption, (info) =>
                    {
                        if (info == null)
                        {
                            Debug.LogError("album not created");
                            callback(false);
                        }
                        else
                        {
                            Debug.LogError("Album created");
                            GameController.UserData.socialData.album = info;
                            GameController.UserData.socialData.Invalidate();
                            callback(true);
                        }
                    });  
                });
                
            }
            else
            {
                Social.Instance.CreateAlbum(name, caption, (info) =>
                {
                    if (info == null)
                    {
                        Debug.LogError("album not created");
                        callback(false);
                    }
                    else
                    {
                        GameController.UserData.socialData.album = info;
                        GameController.UserData.socialData.Invalidate();
                        callback(true);
                    }
                });  
            }
            
        }

        /// <summary>
        /// Ensures socialData.album is an album with this name. It keeps the stored one if the name
        /// matches, adopts an existing album found by CheckAlbum, or creates a new one.
        /// callback(true) means socialData.album now points at that album.
        /// </summary>
        public void CheckAndCreateAlbum(string name, string caption, Action<bool> callback)
        {
            // When the stored album already has this name, callback(true) runs at once with no
            // network call.
            if (GameController.UserData.socialData.album == null || GameController.UserData.socialData.album.name!=name)
            {
                CheckAlbum(name, (info) =>
                {
                    if (info == null)
                    {
                        CreateAlbum(name, caption, (result) =>
                        {
                            Debug.LogError("Album created");
                            if (result)
                            {
                                callback(true);
                            }
                            else
                            {
                                callback(false);
                            }
                        });
                    }
                    else
                    {
                        Debug.LogError("Has album");
                        GameController.UserData.socialData.album = info;
                        GameController.UserData.socialData.Invalidate();
                        callback(true);
                    }
                });
            }
            else
            {
                callback(true);
            }
        }

        /// <summary>
        /// Album name and caption come from localized general settings. Permission is requested
        /// first if needed, then the album is ensured. The photo goes to socialData.album.id, which
        /// CheckAndCreateAlbum has set whenever it reports true.
        /// </summary>
        public void PublishToAlbum(PhotoData data, Action<bool> callback)
        {
            string name = Locale.Instance.GetLocale(GameController.ConfigManager.GeneralSettings.albumName);
            string caption = Locale.Instance.GetLocale(GameController.ConfigManager.GeneralSettings.albumCaption);
            if (!GameController.UserData.socialData.isPublishPermissions)
            {
                LoginWithPublishPermission((result) =>
                {
                    if (!result)
                    {
                        Debug.LogError("user not make publish permission");
                        callback(false);
                        return;
                    }
                    CheckAndCreateAlbum(name, caption, (albResult) =>
                    {
                        if (albResult)
                        {
                            Social.Instance.PublishToAlbum(GameController.UserData.socialData.album.id, data, callback);
                        }
                        else
                        {
                            Debug.LogError("album not created");
                            callback(false);
                            return;
                        }
                    });
                });
            }
            else
            {
                CheckAndCreateAlbum(name, caption, (result) =>
                {
                    if (result)
                    {
                        Social.Instance.PublishToAlbum(GameController.UserData.socialData.album.id, data, callback);
                    }
                    else
                    {
                        Debug.LogError("album not created");
                        callback(false);
                        return;
                    }
                });
            }
        }

        /// <summary>
        /// Requests the "publish_actions" permission. Only success sets and saves
        /// isPublishPermissions, and a refusal leaves the flag unchanged. The callback gets the raw
        /// result in both cases.
        /// </summary>
        public void LoginWithPublishPermission(Action<bool> callback)
        {
            var permissions = new List<string>();
            permissions.Add("publish_actions");
            Social.Instance.LoginWithPublishPermissions(permissions, (result) =>
            {
                if (result)
                {
                    GameController.UserData.socialData.isPublishPermissions = true;
                    GameController.UserData.socialData.Invalidate();
                }
                callback(result);
            });
        }
    }
}
