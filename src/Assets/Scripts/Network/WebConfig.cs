/*
 * Process-wide string store for connection and session values, created lazily on first access. A
 * new instance seeds accessToken from PlayerPrefs, and AddParam writes accessToken back to
 * PlayerPrefs. That one value therefore survives restarts, while the others last only as long as
 * the instance. GetParam turns a missing or null entry into an empty string.
 */
using System;
using System.Collections;
namespace Assets.Scripts.Network
{
    public class WebConfig
    {
        private static WebConfig _instance;
        private Hashtable data;

        public WebConfig()
        {
            data = new Hashtable();
            var token = UnityEngine.PlayerPrefs.GetString(Constants.PrefNames.S_ACCESS_TOKEN, string.Empty);
            if (!string.IsNullOrEmpty(token))
            {
                AddParam("accessToken", token);
            }
        }

        public static WebConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WebConfig();
                }
                return _instance;
            }
        }

        public void Destroy()
        {
            _instance = null;
        }

        public void AddParam(string param, string value)
        {
            // Writing an existing key overwrites its value.
            if (!data.Contains(param))
                data.Add(param, value);
            else
                data[param] = value;

            // The token is persisted on every write, including the seeding in the constructor,
            // which writes back the same value it just read.
            if (param.Equals("accessToken"))
            {
                UnityEngine.PlayerPrefs.SetString(Constants.PrefNames.S_ACCESS_TOKEN, value);
            }
        }

        public string GetParam(string keyParam)
        {
            if (data.Contains(keyParam))
            {
                return (data[keyParam] ?? string.Empty).ToString();
            }
            return string.Empty;

        }

        public string GetVersionUrl()
        {
            // A missing proto or serverHost leaves an empty segment in the URL, because GetParam
            // returns an empty string for it.
            return GetParam("proto") + "://" + GetParam("serverHost") + "/status.json";
        }

        public string GetProtocol()
        {
            return "http";
        }
    }
}
