/*
 * Holds build settings for each store (Android, Amazon, Samsung and iOS): a bundle id, development
 * and release analytics game and secret keys, and version data, grouped into headed sections by
 * ConfigHeader. The three Current methods read only the Android fields. They pick the development
 * or release key by Debug.isDebugBuild, which is true in development builds and in the Unity
 * editor.
 */
namespace Assets.Scripts.Game.Configs.Build
{
    using UnityEngine;

    public class BuildConfig
    {

        [ConfigHeader(Header = "Android Settings")]
        public string androidBundleId;

        [ConfigHeader(Header = "Android Dev Analytics")]
        public string AndroidAnalyticsGameKeyDevelop;
        public string AndroidAnalyticsSecretKeyDevelop;

        [ConfigHeader(Header = "Android Release Analytics")]
        public string AndroidAnalyticsGameKeyRelease;
        public string AndroidAnalyticsSecretKeyRelease;

        /// <summary>
        /// Each store keeps a version string next to an integer bundle version code and an alias
        /// name; iOS has only a version string.
        /// </summary>
        [ConfigHeader(Header = "Android Build Params")]
        public string AndroidVersion;
        public int AndroidBundleVersionCode;
        public string AndroidAliasName;
        
        [ConfigHeader(Header = "Amazon Settings")]
        public string amazonBundleId;

        [ConfigHeader(Header = "Amazon Dev Analytics")]
        public string AmazonAnalyticsGameKeyDevelop;
        public string AmazonAnalyticsSecretKeyDevelop;

        [ConfigHeader(Header = "Amazon Release Analytics")]
        public string AmazonAnalyticsGameKeyRelease;
        public string AmazonAnalyticsSecretKeyRelease;

        [ConfigHeader(Header = "Amazon Build Params")]
        public string AmazonVersion;
        public int AmazonBundleVersionCode;
        public string AmazonAliasName;

        [ConfigHeader(Header = "Samsung Settings")]
        public string samsungBundleId;

        [ConfigHeader(Header = "Samsung Dev Analytics")]
        public string SamsungAnalyticsGameKeyDevelop;
        public string SamsungAnalyticsSecretKeyDevelop;

        [ConfigHeader(Header = "Samsung Release Analytics")]
        public string SamsungAnalyticsGameKeyRelease;
        public string SamsungAnalyticsSecretKeyRelease;

        [ConfigHeader(Header = "Samsung Build Params")]
        public string SamsungVersion;
        public int SamsungBundleVersionCode;
        public string SamsungAliasName;

        [ConfigHeader(Header = "IOS Settings")]
        public string iOsBundleId;

        public string IosVersion;
        
        [ConfigHeader(Header = "Ios Dev Analytics")]
        public string IosAnalyticsGameKeyDevelop;
        public string IosAnalyticsSecretKeyDevelop;

        [ConfigHeader(Header = "Samsung Release Analytics")]
        public string IosAnalyticsGameKeyRelease;
        public string IosAnalyticsSecretKeyRelease;

        /// <summary>
        /// These define names are ordinary public fields with initial values, not constants, so any
        /// holder of the instance can change them.
        /// </summary>
        public string AMAZON_DEFINE = "UNITY_AMAZON";

        public string SAMSUNG_DEFINE = "UNITY_SAMSUNG";

        public string CurrentSecretKey()
        {
            // Example: a development build gets AndroidAnalyticsSecretKeyDevelop and a release
            // build gets AndroidAnalyticsSecretKeyRelease.
            return Debug.isDebugBuild ? AndroidAnalyticsSecretKeyDevelop : AndroidAnalyticsSecretKeyRelease;
        }
        public string CurrentGameKey()
        {
            return Debug.isDebugBuild ? AndroidAnalyticsGameKeyDevelop : AndroidAnalyticsGameKeyRelease;
        }
        /// <summary>
        /// Returns AndroidVersion whatever the build type.
        /// </summary>
        public string CurrentVersion()
        {
            return AndroidVersion;
        }
    }
}
