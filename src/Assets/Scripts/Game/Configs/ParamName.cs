/*
 * Holds a single name string and nothing else.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Configs
{
    public class ParamName
    {
        public string name;
    }
}
