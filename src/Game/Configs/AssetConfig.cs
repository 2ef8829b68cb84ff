using Assets.Scripts.Game.Components;
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Game.Configs
{
    public abstract class BaseConfig
    {

    }
}
