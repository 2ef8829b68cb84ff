/*
 * On start, runs the base startup and then asks the window manager to open the bottom panel
 * window.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace Assets.Scripts.UI.Windows
{
    public class BottomPanelWindow : BaseWindow
    {
        private void Start()
        {
            base.Start();
            WindowManager.WindowManager.Open(WindowId.BottomPanel);
        }
    }
}
