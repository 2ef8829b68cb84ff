/*
 * Same shape as CarCraftPushData: a count and a tier on top of BasePushData.
 */
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Push
{
    public class DetailPushData:BasePushData
    {
        public int count;
        public int tier;

    }
}
