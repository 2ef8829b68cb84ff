using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components.CustomizePlayer;
using Assets.Scripts.UI.Components.CustomizePlayerPull;
using Assets.Scripts.Game.Configs.Customization;
using UnityEngine;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows
{
    public class CustomizePlayer : BaseWindow
    {
    } 
}
