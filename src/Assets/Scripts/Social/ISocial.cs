/*
 * Network-neutral social contract implemented by FBSocial. Apart from IsLoggedIn and the id,
 * token, app id and name getters, every operation is asynchronous and answers through callbacks.
 * In FBSocial, init, login and wall-post callbacks receive Status strings, group and score queries
 * receive integers, and share, album and permission-login calls receive booleans, arrays or null.
 * GetSocialName identifies the network, and FBSocial returns fb.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Social
{
    public interface ISocial
    {
        void Init(Action<string> initAction);

        void Login(Action<string> loginAction);

        void InviteFriends(Action<string[]> inviteAction, Action<string> errorAction, string[] userIds);

        bool IsLoggedIn();

        string UserId();

        string AccessToken();

        void GetAppFriends(Action<string[]> onSuccess, Action<string> onError);

        void GetUserProfiles(string[] ids, Action<SocialUserInfo[]> onSuccess, Action<string> onError);

        void GetAppFriendsProfiles(string[] ids, Action<SocialUserInfo[]> onSuccess, Action<string> onError);

        string GetAppId();

        void Logout();

        void GetMyProfile(Action<SocialUserInfo> onSuccess);

        /// <summary>
        /// In FBSocial, a limit of zero or less falls back to a default page size of 1000.
        /// </summary>
        void GetAllFriends(Action<SocialUserInfo[]> onSuccess, int limit, Action<string> onError);

        /// <summary>
        /// In FBSocial, group callbacks receive 1 for joined or member and 0 otherwise.
        /// </summary>
        void JoinGroup(int groupId, Action<int> callback, Action<string> onError);

        void IsGroupMember(int groupId, Action<int> callback, Action<string> onError);

        void GetScore(Action<int> callback);

        void WallPost(string message, string attach, Action<string> callback);

        void CallNativeInvite(string[] excludedIds, Action<string[]> successAction, Action<string> errorAction);

        string GetSocialName();

        void FeedShare(string toId, string link, string linkName, string linkCaption, string linkDescription,
            string picture, string mediaSource, Action<bool> callback);

        void ShareLink(string contentUrl, string contentTitle, string contentDescription, string photoURL, Action<bool> callback);

        void GetUserAlbums(Action<AlbumSocialInfo[]> callback);

        void CreateAlbum(string name, string caption, Action<AlbumSocialInfo> callback);

        void PublishToAlbum(string albumId, PhotoData photoData, Action<bool> callback);

        void LoginWithReadPermissions(List<string> permissions, Action<bool> callback);

        void LoginWithPublishPermissions(List<string> permissions, Action<bool> callback);
    }
}
