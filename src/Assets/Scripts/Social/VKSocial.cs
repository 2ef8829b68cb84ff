/*
 * Implements the social connector for VK, with results delivered through callbacks that are stored
 * in fields and fired later by event methods. The constructor records the newest object in a
 * static field, which lets the static login event methods reach its stored login action. An invite
 * goes through SendNewAppRequest, which keeps one pending request made of a user id plus success
 * and error actions. Whichever of the success, failure or close-window handlers runs first
 * completes that request and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using SimpleJSON;

namespace Assets.Scripts.Social
{
/// <summary>
/// Класс по работе с ВКонтакте
/// </summary>
public class VKSocial : ISocial {

    public string Suid;
    public string Token;

    /// <summary>
    /// Last constructed object, used by the static login events; they throw a
    /// NullReferenceException if no VKSocial was ever created.
    /// </summary>
    private static VKSocial _instance;

    /// <summary>
    /// Together with uidRequest, marks one pending app request; both are reset to null once it is
    /// answered.
    /// </summary>
    private Action<string[]> successAppRequest;
    private String uidRequest;

    private Action<string> loginAction;
    /// <summary>
    /// Unlike the other two pending fields, this is not cleared when a request completes, so a
    /// later close-window event can call it again.
    /// </summary>
    private Action<string> errorInviteAction;

    /// <summary>
    /// Each new object replaces the static reference, so login events reach the most recently
    /// created connector.
    /// </summary>
    public VKSocial(){
        _instance = this;
    }

    void RequestFailedEvent(string arg1, string arg2){
        Debug.Log("vk failed => " + arg1 + " <=> " + arg2);
    }

    void OnTokenExpired(string obj){
        Logout();
    }

    //начало инициализации, передали колбек, вызвать его, когда закончить иниц
    public void Init(Action<string> initAction){
        // Reports success at once, so Social.Init's completion callback runs before Init returns.
        initAction.Invoke(Status.SUCCESS);
    }
    //Залогиньтесь 
    public void Login(Action<string> loginAction){
        // Only stores the callback; it runs later when LoginSuccessEvent or LoginFailedEvent is
        // raised.
        this.loginAction = loginAction;
    }

    public void InviteFriends(Action<string[]> inviteAction, Action<string> errorAction, string[] userIds)
    {
        Debug.Log("call vk api invite method");
        // Uses only the first id, so userIds must hold at least one element or the indexing
        // throws; any further ids are ignored.
        SendNewAppRequest(userIds[0], "Приходи в игру", "12346", AppRequestType.Invite, inviteAction, errorAction);
    }

    public void SendNewAppRequest(string userId,
        string text,
        string key,
        AppRequestType type, Action<string[]> onSuccess, Action<string> onError = null)
    {
        // A new call overwrites any request still pending, and that earlier request's callbacks
        // then never run.
        errorInviteAction = onError;
        Debug.Log("call new sendrequest method");
        uidRequest = userId;
        successAppRequest = onSuccess;
    }

    void OnsuccessSendRequest(string result)
    {
        Debug.Log(result);
        // A result that does not decode to a Hashtable leaves json null, and the Contains call
        // then throws. A response value that is not an integer makes int.Parse throw.
        Hashtable json = JSON.JsonDecode(result) as Hashtable;
        // Example: {"response":0} takes the error path and clears the request. {"response":1}, or
        // a result without that key, sends the stored id to the success action as a one-element
        // array.
        if (json.Contains("response") && int.Parse(json["response"].ToString()) == 0)
        {
            if (errorInviteAction!=null)
                errorInviteAction("error invote");
            successAppRequest = null;
            uidRequest = null;
            return;
        }
        // Both checks make a repeated event after completion do nothing.
        if (successAppRequest != null && uidRequest != null)
        {
            successAppRequest(new[] { uidRequest });
            successAppRequest = null;
            uidRequest = null;
        }
    }

    void OnFailedSendRequest(string error)
    {
        Debug.Log(error);
        // The failure handler completes the request the same way as success, passing the stored
        // id, then clears it.
        if (successAppRequest != null && uidRequest != null)
        {
            successAppRequest(new[] { uidRequest });
            successAppRequest = null;
            uidRequest = null;
        }
    }

    void OnCloseWindowRequest(string error)
    {
        Debug.Log(error);
        if (errorInviteAction != null)
            errorInviteAction(error);
        // After the error action runs, the success action gets an empty array, so callers can tell
        // a closed window from a sent invite.
        if (successAppRequest != null && uidRequest != null)
        {
            successAppRequest(new string[0]);
            successAppRequest = null;
            uidRequest = null;
        }
    }
    //Проверка состояния  
    public bool IsLoggedIn(){
        return false;
    }

    public static void LoginFailedEvent(string obj){
        Debug.Log("call vk fail login action");
        if (_instance.loginAction != null){
            _instance.loginAction(Status.ERROR);
        }
    }

    public static void LoginSuccessEvent(string arg1, string arg2){
        Debug.Log("call vk success login action");
        if (_instance.loginAction != null){
            _instance.loginAction(Status.SUCCESS);
            // PlayerPrefs are saved only when a login callback was registered.
            PlayerPrefs.Save();
        }
    }
    //Получить пользовательские данные
    public string UserId(){
        string val = PlayerPrefs.GetString(Constants.PrefNames.SOCIAL_USER_ID, string.Empty);
        try {
            return string.Empty;
        }
        catch (Exception) {
            return val;
        }
    }

    //получить токен
    public string AccessToken(){
        string val = PlayerPrefs.GetString(Constants.PrefNames.ACCESS_TOKEN, string.Empty);
        try {
            return string.Empty;
        }
        catch (Exception) {
            return val;
        }
    }

	public void GetAppFriends(Action<string[]> onSuccess, Action<string> onError = null) {
    }

    public string GetSocialName()
    {
        return "vk";
    }

	//Получить информацию о друзьях
	public void GetAppFriendsProfiles(string[] ids, Action<SocialUserInfo[]> onSuccess, Action<string> onError = null){
		// Friends' profiles go through the same path as any other user's.
		GetUserProfiles(ids, onSuccess, onError);
	}
	//Получить информацию о любых пользователях
	public void GetUserProfiles(string[] ids, Action<SocialUserInfo[]> onSuccess, Action<string> onError = null){
        var idsStr = new StringBuilder();
        Array.ForEach(ids, id =>
        {
            // A comma goes only before the second and later ids, so the ids a, b, c give "a,b,c".
            if (idsStr.Length > 0)
            {
                idsStr.Append(",");
            }
            idsStr.Append(id);
        });
    }
	
	//можно использовать при расшаривании чтобы можно было кликать на приглашении
	public string GetAppId(){
        string val = PlayerPrefs.GetString(Constants.PrefNames.APP_ID, string.Empty);
        try {
            return string.Empty;
        }
        catch (Exception) {
            return val;
        }
    }
    //выход из аккаунта
	public void Logout(){
	}

    public void GetMyProfile(Action<SocialUserInfo> onSuccess) {
    }
	
	public void GetAllFriends(Action<SocialUserInfo[]> onSuccess, int limit = -1, Action<string> onError = null){
        // Only the success action is passed on; limit and onError are not forwarded.
        NewGetFriends(onSuccess);
    }

    void NewGetFriends(Action<SocialUserInfo[]> onSuccess, int limit = -1, Action<string> onError = null)
    {
        Debug.Log("call vk get new all friends");
        var args = new List<string>();
        args.Add("extended=1");
        args.Add("fields=photo_100,photo_200,sex");
        args.Add("count=1000");
        args.Add("type=invite");
    }

    public void JoinGroup(int groupId, Action<int> callback, Action<string> onError = null)
    {
        Debug.Log("call send groups.join");
        var args = new List<string>();
        args.Add("group_id=" + groupId);
    }
    public void IsGroupMember(int groupId, Action<int> callback, Action<string> onError = null){
        Debug.Log("call send groups.isMember");
        var args = new List<string>();
        args.Add("group_id=" + groupId);
        args.Add("user_id=" + Suid);
    }

    public void GetScore(Action<int> callback)
    {
        Debug.Log("call get score social");
        List<string> args = new List<string>();
        args.Add("user_id=" + Suid);
        args.Add("access_token=" + Token);
    }

    public void WallPost(string message, string attach, Action<string> callback){
    }

    public void CallNativeInvite(string[] excludedIds, Action<string[]> successAction, Action<string> errorAction)
    {
        throw new NotImplementedException();
    }

    public void FeedShare(string toId, string link, string linkName, string linkCaption, string linkDescription,
        string picture, string mediaSource, Action<bool> callback)
    {
        throw new NotImplementedException();
    }

    public void ShareLink(string contentUrl, string contentTitle, string contentDescription, string photoURL, Action<bool> callback)
    {
        throw new NotImplementedException();
    }

    public void GetUserAlbums(Action<AlbumSocialInfo[]> callback)
    {
        throw new NotImplementedException();
    }

    public void CreateAlbum(string name, string caption, Action<AlbumSocialInfo> callback)
    {
        throw new NotImplementedException();
    }

    public void PublishToAlbum(string albumId, PhotoData photoData, Action<bool> callback)
    {
        throw new NotImplementedException();
    }

    public void LoginWithReadPermissions(List<string> permissions, Action<bool> callback)
    {
        throw new NotImplementedException();
    }

    public void LoginWithPublishPermissions(List<string> permissions, Action<bool> callback)
    {
        throw new NotImplementedException();
    }
}
}
