/*
 * Tracks a count within a time period whose length comes from the IAP active config.
 */
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.Logic.Bank
{
    public class ActiveData
    {
        public int endPeriodTime;
        public int count;

        public ActiveData()
        {
        }

        public void Reset()
        {
            // E.g. now 1000 and interval 3600 give an end of 4600; CheckInterval then stays true
            // until the current time reaches 4600.
            endPeriodTime = GameController.CurrentUnixTime + GameController.ConfigManager.IAPConfig.activeConfig.interval;
            count = 0;
        }

        public bool CheckInterval()
        {
            return endPeriodTime > GameController.CurrentUnixTime;
        }
    }

    public class ActiveUserConfig
    {
        public int interval;
        public int count;
    }
}
