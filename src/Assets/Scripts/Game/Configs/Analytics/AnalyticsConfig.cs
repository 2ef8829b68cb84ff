/*
 * Holds analytics settings in three lists: networks with app keys for each platform and a use
 * flag, named event groups, and events. Groups and events link to networks by name through
 * LinkNetwork. Lookups return the first entry whose name matches exactly (case-sensitive), or null
 * if none does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.Configs.Analytics
{
    [Serializable]
    public class AnalyticsConfig
    {
        public List<AnalyticsNetwork> NetworkList;
        public List<AnalyticsGroup> groupEvents;
        public List<AnalyticsEvent> eventsList;

        public AnalyticsNetwork GetNetwork(string network)
        {
            return this.NetworkList.FirstOrDefault(item => item.name == network);
        }

        public AnalyticsEvent GetEvent(string eventName)
        {
            // A missing list gives null, the same as a name that is not found.
            if (this.eventsList == null)
            {
                return null;
            }

            return this.eventsList.FirstOrDefault(item => item.name == eventName);
        }

        public AnalyticsGroup GetGroup(string groupName)
        {
            if (this.groupEvents == null)
            {
                return null;
            }

            return this.groupEvents.FirstOrDefault(item => item.name == groupName);
        }
        public List<string> GetAllNetworks()
        {
            List<string> result = new List<string>();

            for (int i = 0; i < NetworkList.Count; i++)
            {
                // A network named DumpAdapter is left out even when its use flag is set; the
                // others keep their list order.
                if (NetworkList[i].name == "DumpAdapter") continue; 
                if (NetworkList[i].use)
                {
                    result.Add(NetworkList[i].name);
                }
            }

            return result;
        }
    }

    public class AnalyticsEvent
    {
        public string name;
        /// <summary>
        /// The event's group is referenced by its name string, held in LinkGroup.
        /// </summary>
        public LinkGroup group;
        public List<LinkNetwork> networks;
    }

    [Serializable]
    public class AnalyticsGroup
    {
        public string name;
        public List<LinkNetwork> networks;
    }

    [Serializable]
    public class AnalyticsNetwork
    {
        public string name;
        public string androidAppKey;
        public string iosAppKey;
        public bool use;
    }

    public class LinkGroup
    {
        public string groupName;
    }

    public class LinkNetwork
    {
        public string network;
    }
}
