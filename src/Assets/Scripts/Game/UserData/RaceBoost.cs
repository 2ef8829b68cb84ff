/*
 * Pairs a boost type with a count, with no behaviour of its own.
 */
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.UserData
{
    public class RaceBoost
    {
        public BoostType type;
        public int count;
    }
}
