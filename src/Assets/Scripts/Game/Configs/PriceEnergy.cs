/*
 * Pairs integer min and max bounds with a UseResource price, as plain data.
 */
using UnityEngine;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Configs
{
    public class PriceEnergy
    {
        public      int                 min;
        public      int                 max;
        public      UseResource         price;
    }
}
