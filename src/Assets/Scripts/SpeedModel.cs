/*
 * Speed range test where a negative bound is ignored.
 */
using System.CodeDom;
using Assets.Scripts.Game.Configs;
using UnityEngine;

namespace Assets.Scripts
{
    public class SpeedInterval
    {
        [ConvertableWidth]
        public float minSpeed = -1f;

        [ConvertableWidth]
        public float maxSpeed = -1f;

        public bool IsInSpeedRange(float value)
        {
            if (minSpeed >= 0 && value < minSpeed)
            {
                return false;
            }

            // Max is exclusive while min is inclusive: minSpeed 10 and maxSpeed 20 accept 10 and
            // 19.9 but reject 20.
            if (maxSpeed >= 0 && value >= maxSpeed)
            {
                return false;
            }

            return true;
        }
    }
}
