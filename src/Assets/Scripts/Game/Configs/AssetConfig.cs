/*
 * Declares BaseConfig, an empty abstract base class.
 */
using Assets.Scripts.Game.Components;
using UnityEngine;

namespace Assets.Scripts.Game.Configs
{
    public abstract class BaseConfig
    {

    }
}
