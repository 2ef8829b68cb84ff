/*
 * Push payload that adds a tier and a count to BasePushData's type and addSeconds.
 */
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Push
{
    public class CarCraftPushData: BasePushData
    {
        public int tier;
        public int count;
    }
}
