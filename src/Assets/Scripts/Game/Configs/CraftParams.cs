/*
 * Per-tier crafting data read from config: a time, a UseResource price and a list of stat
 * descriptions.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Configs
{
    public class CraftParams
    {
        [Tier]
        public int                          tier;
        public float                        time;
        public List<TierTtxDescription>     ttxDescription;
        public UseResource                  craftPrice;

        /// <summary>
        /// Returns the first description whose ttxType matches, or null when none does.
        /// </summary>
        public TierTtxDescription GetDescription(DetailTTXType type)
        {
            return ttxDescription.FirstOrDefault(item => item.ttxType == type);
        }
    }
}
