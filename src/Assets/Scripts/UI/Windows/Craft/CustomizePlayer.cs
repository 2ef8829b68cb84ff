/*
 * Declares an empty window type that only derives from BaseWindow.
 */
using Assets.Scripts.Game.Logic;
using UnityEngine;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows
{
    public class CustomizePlayer : BaseWindow
    {
    } 
}
