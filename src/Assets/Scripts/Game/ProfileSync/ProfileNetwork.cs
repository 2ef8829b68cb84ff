/*
 * Wraps the profile server calls: authentication by social id, profile upload, session ping and
 * truncate. Each call builds a Request with a controller, action and parameters and hands it to
 * the game's connection manager. Private callbacks parse the response dictionary and raise public
 * events. Tokens returned by authentication and upload are stored in WebConfig and read back by
 * later requests, so SetProfile and Ping carry only the tokens that an earlier auth or upload
 * stored.
 */
namespace Assets.Scripts.Game.ProfileSync
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.Game.Logic;
    using Assets.Scripts.Game.UserData;
    using Assets.Scripts.Network;
    using Assets.Scripts.Social;
    using Facebook.MiniJSON;
    using LitJson;

    public class ProfileNetwork
    {
        public ProfileNetwork()
        {
            
        }

        public event Action<string> OnRequestError;

        public event System.Action OnPingSuccess;
        
        public event System.Action OnPingNotValid;
        
        public event Action<UserDataContainer> OnSuccessSocialAuth;

        public event Action<string> OnErrorSocialAuth;

        public event System.Action OnSuccessSetData;

        public event Action<string> OnErrorSetData;

        public event Action<UserDataContainer> OnSuccessMobileAuth;

        public event Action<string> OnErrorMobileAuth;
        
        /// <summary>
        /// Sends the social SDK's id and platform token; transport errors are routed straight to
        /// OnErrorSocialAuth.
        /// </summary>
        public void SocialMobileAuth()
        {
            var request = new Request(OnSocialAuthSuccess, this.OnErrorSocialAuth);
            request.Action = Network.Action.AUTH_ACTION;
            request.Controller = Network.Controller.AUTH;
            request.Params.Add("platformUserId", SocialHelper.Instance.GetSocialUserId());
            request.Params.Add("platformToken", SocialHelper.Instance.GetAccessToken());
            GameController.ConnectionManager.SendRequest(request);
        }

        private void OnSocialAuthSuccess(object response, string responseText)
        {
            this.ProcessAuthResponse(response, responseText, this.OnSuccessSocialAuth, this.OnErrorSocialAuth);
        }

        /// <summary>
        /// Checks accessToken, sessionToken and data separately, storing each token that is
        /// present. The result callback fires whenever data exists, and the error callback fires
        /// afterwards if any key was missing, so one response can raise both.
        /// </summary>
        private void ProcessAuthResponse(object response, string responseText, Action<UserDataContainer> successAction, Action<string> errorAction)
        {
            var jsonObject = response as Dictionary<string, object>;
            var parsintError = false;

            if (jsonObject.ContainsKey("accessToken"))
            {
                WebConfig.Instance.AddParam("accessToken", jsonObject["accessToken"].ToString());
            }
            else
            {
                parsintError = true;
                NotFoundParamentr("auth", "accessToken");
            }

            if (jsonObject.ContainsKey("sessionToken"))
            {
                WebConfig.Instance.AddParam("sessionToken", jsonObject["sessionToken"].ToString());
            }
            else
            {
                parsintError = true;
                NotFoundParamentr("auth", "sessionToken");
            }

            if (jsonObject.ContainsKey("data"))
            {
                var data = jsonObject["data"] as Dictionary<string, object>;

                if (data.ContainsKey("profile"))
                {                    
                    // The profile sub-object is serialised back to JSON and mapped into a
                    // UserDataContainer by LitJson.
                    successAction.SafeInvoke(JsonMapper.ToObject<UserDataContainer>(Json.Serialize(data["profile"])));
                }
                else
                {
                    // A data block without a profile yields null, which callers treat as "no
                    // server profile".
                    successAction.SafeInvoke(null);
                }
            }
            else
            {
                parsintError = true;
                NotFoundParamentr("auth", "data");
            }            

            if (parsintError)
            {
                errorAction.SafeInvoke("not found parametr");
            }          
        }

        private void NotFoundParamentr(string action, string parametr)
        {
        }
        
        /// <summary>
        /// Authenticates with the stored accessToken instead of a social token.
        /// </summary>
        public void MobileAuth()
        {
            var request = new Request(OnMobileAuthSuccess, this.OnErrorMobileAuth);
            request.Action = Network.Action.AUTH_ACTION;
            request.Controller = Network.Controller.AUTH;            
            request.Params.Add("platformUserId", SocialHelper.Instance.GetSocialUserId());
            request.Params.Add("accessToken", WebConfig.Instance.GetParam("accessToken"));
            GameController.ConnectionManager.SendRequest(request);
        }

        private void OnMobileAuthSuccess(object response, string responseText)
        {
            this.ProcessAuthResponse(response, responseText, this.OnSuccessMobileAuth, this.OnErrorMobileAuth);
        }

        /// <summary>
        /// Sends the serialised profile with both stored tokens; local changes are saved before the
        /// request goes out.
        /// </summary>
        public void SetProfile(string userData)
        {
            var request = new Request(OnSetProfileSuccess, OnErrorSetData);
            request.Action = Network.Action.SET_ACTION;
            request.Controller = Network.Controller.DATA;
            request.Params.Add("data", userData);
            request.Params.Add("accessToken", Network.WebConfig.Instance.GetParam("accessToken"));
            request.Params.Add("sessionToken", Network.WebConfig.Instance.GetParam("sessionToken"));

            GameController.UserData.SaveChangedData();
            GameController.ConnectionManager.SendRequest(request);
        }

        /// <summary>
        /// The server returns a new session token with each upload. It is stored before the success
        /// event fires, so the next request uses it; a missing token is reported as an upload
        /// error.
        /// </summary>
        private void OnSetProfileSuccess(object response, string responseText)
        {
            var jsonObject = response as Dictionary<string, object>;
            if (jsonObject.ContainsKey("newSessionToken"))
            {
                WebConfig.Instance.AddParam("sessionToken", jsonObject["newSessionToken"].ToString());
                OnSuccessSetData.SafeInvoke();
            }
            else
            {
                OnErrorSetData.SafeInvoke("Not found session token");
                this.NotFoundParamentr("set profile", "newSessionToken");
            }
        }

        public void Ping()
        {
            var request = new Request(OnPingSuccessRequest, OnErrorRequest);
            request.Action = Network.Action.PING_ACTION;
            request.Controller = Network.Controller.PING;
            request.Params.Add("sessionToken", Network.WebConfig.Instance.GetParam("sessionToken"));
            request.Params.Add("accessToken", Network.WebConfig.Instance.GetParam("accessToken"));
            GameController.ConnectionManager.SendRequest(request);
        }

        /// <summary>
        /// A result of "true" or "True" raises OnPingSuccess; a missing key, empty value or false
        /// raises OnPingNotValid.
        /// </summary>
        private void OnPingSuccessRequest(object response, string responseText)
        {
            var jsonObject = response as Dictionary<string, object>;
            if (jsonObject.ContainsKey("result"))
            {
                var result = jsonObject["result"].ToString();
                if (!String.IsNullOrEmpty(result) && bool.Parse(result))
                {
                    this.OnPingSuccess.SafeInvoke();
                    return;
                }
            }

            this.OnPingNotValid.SafeInvoke();
        }

        /// <summary>
        /// Transport failures for ping are reported through OnRequestError rather than
        /// OnPingNotValid.
        /// </summary>
        private void OnErrorRequest(string errorMessage)
        {
            this.OnRequestError.SafeInvoke(errorMessage);
        }
        
        /// <summary>
        /// Both completion callbacks are empty, so the outcome of this request is not reported to
        /// callers.
        /// </summary>
        public void Truncate()
        {
            var request = new Request(OnSuccessTruncate, OnErrorTruncate);
            request.Controller = "admin";
            request.Action = "truncate";
            request.Params.Add("accessToken", WebConfig.Instance.GetParam("accessToken"));
            GameController.ConnectionManager.SendRequest(request);
        }

        private void OnSuccessTruncate(object response, string responseText)
        {
        }

        private void OnErrorTruncate(string message)
        {
        }
    }
}
