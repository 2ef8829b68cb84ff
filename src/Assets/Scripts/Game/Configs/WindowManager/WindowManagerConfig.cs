/*
 * Window show and hide rules. Each HideWindow names a target window and the windows whose opening
 * should hide it or open it. The two query methods return the rules whose trigger lists contain a
 * given window.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.WindowManager;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Assets.Scripts.Game.Configs.WindowManager
{
    [Serializable]
    public class HideWindow
    {
        public WindowId targetId;
        public List<WindowId> hideTriggers;
        public List<WindowId> openTriggers;
    }


    [Serializable]
    public class WindowManagerConfig
    {
        public List<HideWindow> hideWindows;

        public List<HideWindow> GetTargetOpenWIndow(WindowId window)
        {
            // Skips rules with a null trigger list and returns a new list, which is empty when
            // nothing matches.
            return hideWindows.Where(item => item.openTriggers != null && item.openTriggers.Contains(window)).ToList();
        }

        public List<HideWindow> GetTargetHideWIndow (WindowId window)
        {
            return hideWindows.Where(item => item.hideTriggers != null && item.hideTriggers.Contains(window)).ToList();
        }
    }
}
