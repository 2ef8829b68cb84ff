/*
 * Holds one shared front object that the game uses for social network work. Init asks
 * SocialFactory for a connector by network key, and each later call is passed straight to that
 * connector. Init must run before any other method: until then the connector field is null, and
 * every forwarding call would throw a NullReferenceException. Apart from the factory and the
 * connector, the object keeps no state. Results and errors reach the caller only through the
 * callbacks handed down to the connector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Social
{
    public class Social
    {
        /// <summary>
        /// Set by Init; calling Init again replaces it with a fresh connector from the factory.
        /// </summary>
        ISocial Connector;
        SocialFactory Factory;
        /// <summary>
        /// Shared instance built on the first read of Instance and cleared by Destroy.
        /// </summary>
        static Social _instance;
        private Social() {
            Factory = new SocialFactory();
        }
        public static Social Instance {
            get {
                // Built on first access; later reads return the same object until Destroy runs.
                if (_instance == null)
                {
                    _instance = new Social();
                }
                return _instance;
            }
        }

        public void Destroy()
        {
            // Drops only the shared reference. The next Instance read builds a new object with a
            // new factory and no connector, so Init has to be called again before any other call.
            _instance = null;
        }

        public void Init(string socType, Action completeInit = null)
        {
            // An unknown key makes the factory return null, and the next line then throws a
            // NullReferenceException.
            Connector = Factory.Create(socType);
            // The connector's result string is dropped, so the optional callback only learns that
            // initialisation finished, not whether it succeeded.
            Connector.Init(result => {
                if (completeInit != null)
                    completeInit();
            });
        }

        public void Login(Action<string> login) {
            // Wraps the caller's action so it receives the connector's status string unchanged.
            Connector.Login(str => {
                login(str);
            });
        }

        public void AppInvite(Action<string[]> invite, Action<string> errorAction, string[] userIds) {
            Debug.Log("social adapter call invite");
            Connector.InviteFriends(result => {
                invite(result);
            }, errorAction, userIds);
        }

        public bool IsLoggedIn() {
            return Connector.IsLoggedIn();
        }

        public string SocialUserId() {
            // Asks the connector for the id twice, once for the log and once for the returned
            // value.
            Debug.Log("soc id ==> " + Connector.UserId());
            return Connector.UserId();
        }

        public string AccessToken() {
            Debug.Log("access token requested");
            return Connector.AccessToken();
        }
        public void GetAppFriends(Action<string[]> onSuccess, Action<string> onError = null)
        {
            Connector.GetAppFriends(onSuccess, onError);
        }

        public void GetUserProfiles(string[] ids, Action<SocialUserInfo[]> onSuccess, Action<string> onError = null)
        {
            Connector.GetUserProfiles(ids, onSuccess, onError);
        }

        public void GetAppFriendsProfiles(string[] ids, Action<SocialUserInfo[]> onSuccess, Action<string> onError = null)
        {
            Connector.GetAppFriendsProfiles(ids, onSuccess, onError);
        }

        public string GetAppId()
        {
            return Connector.GetAppId();
        }
        public void LogOut()
        {
            Connector.Logout();
        }

        public void GetMyProfile(Action<SocialUserInfo> onSuccess)
        {
            Connector.GetMyProfile(onSuccess);
        }

        public void GetAllFriends(Action<SocialUserInfo[]> onSuccess, Action<string> onError = null)
        {
            // Passes -1 as the limit, the same default the connector method declares.
            Connector.GetAllFriends(onSuccess, -1, onError);
        }

        public void JoinGroup(int groupId, Action<int> callback, Action<string> onError = null)
        {
            Connector.JoinGroup(groupId, callback, onError);
        }

        public void IsGroupMember(int groupId, Action<int> callback, Action<string> onError = null)
        {
            Connector.IsGroupMember(groupId, callback, onError);
        }


        public void GetScore(Action<int> callback)
        {
            Connector.GetScore(callback);
        }

        public void WallPost(string message, string attach, Action<string> callback) {
            Connector.WallPost(message, attach, callback);
        }

        public void CallNativeInvite(string[] excludedIds, Action<string[]> successAction, Action<string> errorAction)
        {
            Connector.CallNativeInvite(excludedIds, successAction, errorAction);
        }

        public string GetSocialName()
        {
            return Connector.GetSocialName();
        }

        public void FeedShare(string toId, string link, string linkName, string linkCaption, string linkDescription,
            string picture, string mediaSource, Action<bool> callback)
        {
            Connector.FeedShare(toId, link, linkName, linkCaption, linkDescription, picture, mediaSource, callback);
        }

        public void ShareLink(string contentUrl, string contentTitle, string contentDescription, string photoURL, Action<bool> callback)
        {
            Connector.ShareLink(contentUrl, contentTitle, contentDescription, photoURL, callback);
        }

        public void GetUserAlbums(Action<AlbumSocialInfo[]> callback)
        {
            Connector.GetUserAlbums(callback);
        }

        public void CreateAlbum(string name, string caption, Action<AlbumSocialInfo> callback)
        {
            Connector.CreateAlbum(name, caption, callback);
        }

        public void PublishToAlbum(string albumId, PhotoData photoData, Action<bool> callback)
        {
            Connector.PublishToAlbum(albumId, photoData, callback);
        }

        public void LoginWithReadPermissions(List<string> permissions, Action<bool> callback)
        {
            Connector.LoginWithReadPermissions(permissions, callback);
        }

        public void LoginWithPublishPermissions(List<string> permissions, Action<bool> callback)
        {
            Connector.LoginWithPublishPermissions(permissions, callback);
        }
    }
}
