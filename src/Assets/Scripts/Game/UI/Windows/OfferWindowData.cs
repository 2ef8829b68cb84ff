/*
 * Carries the offer config and the one-time, push-opened and video flags that OfferWindow reads
 * when it builds itself.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows
{
    public class OfferWindowData : BaseWindowData
    {
        public OfferConfig CurrentConfig;
        public bool OneTime;
        public bool isPushOpen;
        public bool isVideo;
    }
}
