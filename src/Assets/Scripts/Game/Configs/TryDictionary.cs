/*
 * Holds a map from CarCraftTTXType values to strings.
 */
using Assets.Scripts.Game.Configs.Craft;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Configs
{
    public class TryDictionary
    {
        public Dictionary<CarCraftTTXType, string> dictionary;
    }
}
