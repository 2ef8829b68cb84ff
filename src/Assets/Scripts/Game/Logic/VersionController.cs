/*
 * Fetches JSON from the version URL and applies it. It sets the forced-update flag, shows the lock
 * dialog when the installed version is older than the server's, and can override the heartbeat and
 * save intervals. Any lookup or parse failure is only logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Network;
using Facebook.MiniJSON;
using UnityEngine;

namespace Game.Logic
{
    public class VersionController : MonoBehaviour
    {
        /// <summary>
        /// Seconds between heartbeats; 0 makes HeartBeatProfile use the configured interval.
        /// </summary>
        public float heartInterval = 0;
        public float saveInterval = 0;


        public void StartCheckVersion()
        {
            // Reset so the configured heartbeat interval applies until a server value arrives.
            heartInterval = 0;
            StartCoroutine(LoadJson());
        }

        private IEnumerator LoadJson()
        {
            WWW www = new WWW(WebConfig.Instance.GetVersionUrl());
            yield return www;

            try
            {
                // A request error or an empty body ends the coroutine with nothing changed.
                if (www.error != null || www.text == string.Empty)
                {
                    Debug.Log(www.error);
                    yield break;
                }

                // A missing version key makes the indexer throw into the catch, so the interval
                // keys are skipped as well.
                Dictionary<string, object> response = Json.Deserialize(www.text) as Dictionary<string, object>;
                if (response["version"] != null)
                    CheckVersion(response["version"] as Dictionary<string, object>);

                if (response.ContainsKey("heartInterval"))
                    heartInterval = Single.Parse(response["heartInterval"].ToString());

                if (response.ContainsKey("saveInterval"))
                    saveInterval = Single.Parse(response["saveInterval"].ToString());
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        /// <summary>
        /// The flag is set before the comparison. Version needs two to four numeric parts, and a
        /// non-numeric part throws into LoadJson's catch. The dialog shows only when the device
        /// version sorts lower, as 1.4.2 does against 1.5.0.
        /// </summary>
        private void CheckVersion(Dictionary<string, object> versionList)
        {
            string curVersion = Application.version;
            string serverVersion = string.Empty;


            serverVersion = versionList["android"].ToString();
            GameController.instance.forceAppUpdate = Boolean.Parse(versionList["forceUpdate"].ToString());

            Version deviceVersion = new Version(curVersion);
            Version server = new Version(serverVersion);

            int compareResult = deviceVersion.CompareTo(server);

            if (compareResult == -1)
                LockDialog.Show(true);

           
        }
    }
}
