/*
 * Indexes lock descriptions by GradeLockType. ConvertAll builds the dictionary from items, and
 * GetDescription looks entries up in it.
 */
using System.Collections.Generic;
using LitJson;

namespace Assets.Scripts.Game.Configs
{
    public class LockDescConfig
    {
        public List<LockDescItem>                           items;
        [JsonIgnore]
        public Dictionary<GradeLockType,LockDescItem>       locksDescription;


        public void ConvertAll()
        {
            locksDescription     = new Dictionary<GradeLockType, LockDescItem>();

            for (int i = 0; i < items.Count; i++)
            {
                // Dictionary.Add throws ArgumentException if two items share a type, and a null
                // items list throws at items.Count.
                locksDescription.Add(items[i].type, items[i]);
            }
        }

        /// <summary>
        /// Returns null for an unknown type. ConvertAll must run first, because it is the only code
        /// that sets locksDescription.
        /// </summary>
        public LockDescItem GetDescription(GradeLockType type)
        {
            if(locksDescription.ContainsKey(type))
            {
                return locksDescription[type];
            }
            return null;
        }
    }
}
