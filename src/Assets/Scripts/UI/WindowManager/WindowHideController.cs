/*
 * Keeps configured windows in step with another window. Opening a window closes each configured
 * target that is open, and closing one opens each configured target that is closed, with null
 * data. Targets come from the WindowManagerConfig read from GameController at construction and are
 * looked up through WindowManager.GetTargetWindow. Null list entries are skipped.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.WindowManager;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.UI.WindowManager
{
    public class WindowHideController
    {
        private WindowManagerConfig _config;
        private WindowManager windowManager;

        public WindowHideController(WindowManager windowManager)
        {
            _config = GameController.ConfigManager.WindowManagerConfig;
            this.windowManager = windowManager;
        }

        public void OpenWindow(BaseWindow window)
        {
            List<HideWindow> targetWindows = _config.GetTargetOpenWIndow(window.WindowId);
            for (int i = 0; i < targetWindows.Count; i++)
            {
                if (targetWindows[i] != null)
                {
                    BaseWindow win = windowManager.GetTargetWindow(targetWindows[i].targetId);
                    // Closes through the window's own Close, which subclasses may override.
                    if (win.IsOpen()) win.Close();
                }
            }
        }

        public void CloseWindow(BaseWindow window)
        {
            List<HideWindow> targetWindows = _config.GetTargetHideWIndow(window.WindowId);
            for (int i = 0; i < targetWindows.Count; i++)
            {
                if (targetWindows[i] != null)
                {
                    BaseWindow win = windowManager.GetTargetWindow(targetWindows[i].targetId);
                    // Opens through the static WindowManager.Open, not through the instance held
                    // here.
                    if (!win.IsOpen()) WindowManager.Open(targetWindows[i].targetId, null);
                }
            }
        }
    }
}
