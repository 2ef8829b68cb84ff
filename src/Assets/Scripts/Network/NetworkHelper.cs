/*
 * Builds the game's server calls and hands them to the game controller's connection manager. A
 * lazily created singleton stores the server host and runs mobile authentication with the social
 * platform's user id and token. It also submits a rating score and sends feedback text. On
 * successful authentication, ApplyAuthData stores uid, authKey, gameXmlUrl and sessionKey in
 * WebConfig. GenerateSign reads uid, authKey and sessionKey from there when it signs requests.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Network.VO;
using Assets.Scripts.Social;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Network
{
    public class NetworkHelper
    {
        /// <summary>
        /// Shared instance; Destroy clears it, so the next access to Instance builds a fresh one.
        /// </summary>
        private static NetworkHelper instance;

        public NetworkHelper()
        { }

        public static NetworkHelper Instance{
            get{
                if (instance == null)
                {
                    instance = new NetworkHelper();
                }
                return instance;
            }
        }

        public void Destroy()
        {
            instance = null;
        }


        public void InitNetwork(string currentUrl)
        {
            // Stored under serverHost, which WebConfig.GetVersionUrl reads.
            WebConfig.Instance.AddParam("serverHost", currentUrl);
        }

        #region Authorization

        public void MobileAuth(Action<object> success = null, Action<string> fail = null)
        {
            // appId and suid go into WebConfig, where GenerateSign reads them as aid and suid.
            WebConfig.Instance.AddParam("appId", Social.Social.Instance.GetAppId());
            WebConfig.Instance.AddParam("suid", Social.Social.Instance.SocialUserId());
            Request request = new Request(
                (requestData, responseText) =>
            {
                Dictionary<string, object> dict = requestData as Dictionary<string, object>;
                // A response without a success key calls neither callback.
                if (dict.ContainsKey("success"))
                {
                    // success is parsed from its string form, so a number 1 and a string "1" both
                    // count; any other integer reaches fail.
                    switch (int.Parse(dict["success"].ToString()))
                    {
                        case 1:
                            {
                                // Session data is applied before the success callback runs, so the
                                // callback already sees the new WebConfig values.
                                ApplyAuthData(requestData);
                                if (success != null)
                                {
                                    success(requestData);
                                }
                            }
                            break;
                        default:
                            {
                                if (fail != null)
                                {
                                    fail("success mobile auth : 0");
                                }
                            }
                            break;
                    }
                }
            }
            ,
                (error) =>
            {
                if (fail != null)
                {
                    fail(error);
                }
            });
            // The social user id is sent as socialUserId in the request parameters, alongside the
            // suid that the envelope takes from WebConfig.
            request.Params.Add("socialUserId", Social.Social.Instance.SocialUserId());
            request.Params.Add("token", Social.Social.Instance.AccessToken());
            request.Controller = Controller.AUTH;
            request.Action = Action.MOBILE_AUTH;
            GameController.ConnectionManager.SendRequest(request);
        }

        void ApplyAuthData(object requestData)
        {
            // Only these four keys are copied, each stored as a string; a key absent from the
            // response keeps its earlier WebConfig value.
            Dictionary<string, object> dict = (Dictionary<string, object>)requestData;
            foreach (KeyValuePair<string, object> entry in dict)
            {
                switch (entry.Key)
                {
                    case "uid":
                        WebConfig.Instance.AddParam("uid", entry.Value.ToString());
                        break;
                    case "authKey":
                        WebConfig.Instance.AddParam("authKey", entry.Value.ToString());
                        break;
                    case "gameXmlUrl":
                        WebConfig.Instance.AddParam("gameXmlUrl", entry.Value.ToString());
                        break;
                    case "sessionKey":
                        WebConfig.Instance.AddParam("sessionKey", entry.Value.ToString());
                        break;
                }
            }
        }

        #endregion

        #region Rating

        public void SetRating(int score, System.Action success = null, System.Action fail = null)
        {
            Request request = new Request((responseData, respnseText) =>
            {
                var list = responseData as Dictionary<string, object>;
                // Logs the whole response, serialized back to JSON.
                UnityEngine.Debug.Log(Facebook.MiniJSON.Json.Serialize(responseData));
                if (list.ContainsKey("success"))
                {
                    // Same rule as authentication: only a success value that parses to 1 calls
                    // success, and any other integer calls fail.
                    if (int.Parse(list["success"].ToString()) == 1)
                    {
                        if (success != null)
                        {
                            success();
                        }
                    }
                    else
                    {
                        if (fail !=null)
                        {
                            fail();
                        }
                    }
                }
                
            },
                (error) =>
            {
                UnityEngine.Debug.Log(error);
                if (fail != null)
                {
                    fail();
                }
            });
            request.Controller = Controller.RATING;
            request.Action = Action.SET_SCORE;
            request.Params.Add("score", score);
            // ratingId is sent as 1 on every call.
            request.Params.Add("ratingId", 1);
            GameController.ConnectionManager.SendRequest(request);
        }

        #endregion

        /// <summary>
        /// Sent without callbacks, so the outcome is not reported back to the caller.
        /// </summary>
        public void SendEMainMessage(string message){
            Request request = new Request();
            request.Controller = Controller.FEEDBACK;
            request.Action = Action.SEND_MAIL;
            // Empty strings are replaced with the placeholder unknow. A null message is not equal
            // to string.Empty and passes through unchanged. The version field carries the
            // operating system string.
            request.Params.Add("text", message != string.Empty ? message : "unknow");
            request.Params.Add("device", UnityEngine.SystemInfo.deviceModel != string.Empty ? UnityEngine.SystemInfo.deviceModel : "unknow");
            request.Params.Add("version", UnityEngine.SystemInfo.operatingSystem != string.Empty ? UnityEngine.SystemInfo.operatingSystem : "unknow");
            GameController.ConnectionManager.SendRequest(request);
        }

    }
}
