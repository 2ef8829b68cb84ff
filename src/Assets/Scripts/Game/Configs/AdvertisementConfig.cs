/*
 * Advertising settings: Unity Ads game ids for each platform, a test-mode flag, and a Vungle app
 * id.
 */
namespace Assets.Scripts.Game.Configs
{
    public class AdvertisementConfig
    {
        public string UnityAdsAndroidGameId;
        public string UnityAdsIosGameId;
        public bool isTestMode;

        [ConfigHeader(Header = "Vungle Settings")]
        public string appId;
    }
}
