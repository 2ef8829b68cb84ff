/*
 * Holds resource definitions, timed resources, video reward settings and energy price tiers, with
 * lookups by resource type and by energy count.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Game.Configs.Resource
{
    public class Resource
    {
        public TypeResources type;
        public string icon;
        public bool needForceSave = false;
    }

    public class ResourcesConfig
    {
        public List<Resource> resources;
        public List<TimeResource> timeResources;
        public VideoResource videoResource;
        public List<PriceEnergy> priceEnergy;

        /// <summary>
        /// Linear search that returns the first entry with the given type, or null.
        /// </summary>
        public Resource GetResource(TypeResources type)
        {
            return resources.FirstOrDefault(item => item.type == type);
        }

        public TimeResource GetTimeResource(TypeResources type)
        {
            return timeResources.FirstOrDefault(item => item.type == type);
        }

        /// <summary>
        /// Looks in the plain resources first and falls back to timed resources; TimeResource
        /// derives from Resource, so one variable holds either.
        /// </summary>
        public string GetIcon(TypeResources type)
        {
            Resource r = GetResource(type);
            if (r != null)
            {
                return r.icon;
            }
            else
            {
                r = GetTimeResource(type);
                return r.icon;
            }
        }

        /// <summary>
        /// Returns the first tier whose range holds count, with min inclusive, max exclusive and a
        /// negative bound meaning unbounded; e.g. min 0, max 10 matches 9 but not 10. Returns null
        /// when no tier matches.
        /// </summary>
        public PriceEnergy GetPriceEnergy(int count)
        {
            foreach (var item in priceEnergy)
            {
                if (item.min >= 0 && item.min > count)
                {
                    continue;
                }

                if (item.max >= 0 && item.max <= count)
                {
                    continue;
                }

                return item;
            }

            return null;
        }
    }

    public class TimeResource : Resource
    {
        public int additionalCount;

        public int cooldown;

        public int maxCount;

        public bool overcap;
    }

    [Serializable]
    public class VideoResource
    {
        public UseResource reward;
        public UseResource mainReward;
        public List<VideoInterval> intervals;
    }
}
