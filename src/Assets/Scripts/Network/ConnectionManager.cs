/*
 * Sends server requests one at a time as JSON POSTs through coroutines. SendRequest starts a
 * request at once only when nothing is queued or in flight; otherwise the request waits in a FIFO
 * queue. Every finished request ends in CheckRequestsQueque, whether it timed out, failed or got a
 * response; that method clears the in-flight flag and starts the next queued request. Init has to
 * run before any request, because it creates the queue and picks the server.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace  Assets.Scripts.Network
{
    public class ConnectionManager : MonoBehaviour
    {
        public const string ERROR = "error";
        public const string DATA = "data";
        public const string UPDATE = "update";
        public const string SERVER = "server";

        [SerializeField]
        private float RequestTimeout;
        /// <summary>
        /// Holds requests that arrive while another is in flight. It is only created in Init.
        /// </summary>
        private Queue<Request> WaitRequests;
        private bool processConnection;
        private bool isInited;

        public void Init()
        {
            WaitRequests = new Queue<Request>();
            processConnection = false;
            InitConnections();
        }

        public void InitConnections()
        {
            // The "proto" value set here is the scheme that SendConnection puts in front of every
            // request URL.
            WebConfig.Instance.AddParam("proto", "https");

            string server = GameController.ConfigManager.GeneralSettings.prodServer;
           // Debug builds and dev releases use the dev server instead of the production one.
           if (Debug.isDebugBuild || GameController.ConfigManager.GeneralSettings.isDevRelease) {
                server = GameController.ConfigManager.GeneralSettings.devServer;
            }
            NetworkHelper.Instance.InitNetwork(server);
        }

        public void MobileAuth()
        {
            if (GameController.UserData.socialData.isLoginedToSocial)
            {
                GameController.utils.CallMobileAuth((result) =>
                    {
                        GameController.utils.GetAppFriendsData();
                        if (result){
                            Debug.Log("automatic server authorization complete");
                        }else{
                            Debug.LogWarning("automatic server authorization failed");
                        }
                    });
            }
            else
            {
                Debug.Log("user data not found");
            }
        }
        public void SendRequest(Request request)
        {
            SendModuleRequest(request);
        }


        #region QueryRequest

        private void SendModuleRequest(Request request)
        {
            // Checking the queue as well as the flag keeps requests in arrival order, so a new
            // request cannot jump ahead of ones already waiting.
            if (WaitRequests.Count == 0 && !processConnection)
            {
                StartCoroutine(SendConnection(request));
            }
            else
            {
                WaitRequests.Enqueue(request);
            }
        }

        IEnumerator SendConnection(Request request)
        {
            processConnection = true;
            // Token parameters the request already carries are overwritten with the current values
            // from WebConfig. Tokens the request does not carry are not added.
            foreach (string token in new[] { WebNames.ACCESS_TOKEN, WebNames.SESSION_TOKEN })
                if (request.Params.ContainsKey(token)) request.Params[token] = WebConfig.Instance.GetParam(token);
            // Signing comes after the token refresh, so the signature covers the fresh token
            // values.
            request = request.GetSignRequest();
            string requestUrl = WebConfig.Instance.GetParam("proto") + "://" + WebConfig.Instance.GetParam("serverHost") + "/" + request.Controller + "/" + request.Action;
            if (Debug.isDebugBuild)
            {
                Debug.Log("request url ==> " + requestUrl);
            }
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");
            string sendPostData = (string) Facebook.MiniJSON.Json.Serialize(request.Params);
            if (Debug.isDebugBuild)
            {
                Debug.Log("send request data ==> " + sendPostData);
            }
            byte[] postData = Encoding.ASCII.GetBytes(sendPostData.ToCharArray());


            WWW www = new WWW(requestUrl, postData, headers);
            // requestTime goes up by one per pass, and each pass waits one second, so it roughly
            // counts seconds. With Timeot 10, the eleventh check sees 11 > 10 and gives up after
            // about ten seconds of waiting.
            float requestTime = 0f;
            while (!www.isDone)
            {
                requestTime++;
                if (requestTime > request.Timeot)
                {
                    Debug.Log("timeout request");
                    request.ApplyErrorAction("timeout response");
                    // The queue is advanced before returning, so a timeout does not stall the
                    // requests behind it.
                    CheckRequestsQueque();
                    www.Dispose();
                    yield break;
                }
                yield return new WaitForSeconds(1f);
            }

            if (www.error != null)
            {
                Debug.Log(www.error);
                request.ApplyErrorAction(www.error);
                www.Dispose();
                CheckRequestsQueque();
                yield break;
            }

            // No CheckRequestsQueque call here, because CompleteResponse advances the queue on
            // every path.
            CompleteResponse(www.text, request);
            www.Dispose();
        }

        void CompleteResponse(string responseText, Request request)
        {
            if (Debug.isDebugBuild) {
                Debug.Log("response text ==> " + responseText);
            }
            // Only a top-level JSON object is accepted. Anything else deserializes to null and is
            // reported as "invalid response".
            Dictionary<string, object> json = Facebook.MiniJSON.Json.Deserialize(responseText) as Dictionary<string, object>;
            if (json == null)
            {
                request.ApplyErrorAction("invalid response");
                CheckRequestsQueque();
                return;
            }
            // Each top-level key is handled on its own. A response holding both "data" and "error"
            // fires both callbacks, and other keys are ignored.
            foreach (KeyValuePair<string, object> entry in json)
            {
                switch (entry.Key)
                {
                    case DATA:
                        request.ApplySuccessAction(entry.Value, Facebook.MiniJSON.Json.Serialize(entry.Value));
                        break;
                    case ERROR:

                        // The error callback gets the error value re-serialized as a JSON string.
                        string error =Facebook.MiniJSON.Json.Serialize(entry.Value);
                        Dictionary<string, object> concreteError = entry.Value as Dictionary<string, object>;
                        if (concreteError != null)
                        {
                            // A session mismatch shows the sync dialog, and the error callback
                            // below still runs.
                            if (concreteError.ContainsKey("text") && concreteError["text"].ToString() == "ERROR_SESSION_NOT_MATCH")
                            {
                                GameController.instance.TryShowSyncDialog();
                            }
                        }
                 
                        request.ApplyErrorAction(error);
                        break;
                }
            }
            CheckRequestsQueque();
        }

        /// <summary>
        /// The flag is cleared first. A dequeued request then starts its own coroutine, which sets
        /// the flag again.
        /// </summary>
        private void CheckRequestsQueque()
        {
            processConnection = false;
            if (WaitRequests.Count > 0)
            {
                StartCoroutine(SendConnection(WaitRequests.Dequeue()));
            }
            else
            {
                Debug.Log("empty requests queque");
            }
        }

        #endregion
    }
}
