/*
 * Hides and reopens the window it sits on as other windows open. Start caches the BaseWindow and
 * subscribes to the WindowManager open events. OnDestroy unsubscribes from them. When a window in
 * hideTriggers starts opening, the target is closed. When another window finishes opening, the
 * target may be reopened. The useOpenTriggers flag chooses between the two reopen rules in
 * OnOpenWindowEnd.
 */
using Assets.Scripts.UI.WindowManager;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class ModalHider : MonoBehaviour
    {
        private BaseWindow targetWindow;
        
        [SerializeField]
        private List<WindowId> hideTriggers;

        [SerializeField]
        private List<WindowId> openTriggers;

        [SerializeField]
        private bool useOpenTriggers;

        private void Start()
        {
            targetWindow = GetComponent<BaseWindow>();
            WindowManager.WindowManager.Instance.OpenWindow += OnOpenWindow;
            WindowManager.WindowManager.Instance.OpenWindowEnd += OnOpenWindowEnd;
        }

        /// <summary>
        /// Without open triggers, the target reopens after any window that is not a hide trigger
        /// finishes opening. With useOpenTriggers set, it reopens only when the finished window is
        /// listed in openTriggers. In both cases it reopens only if the target is currently closed.
        /// </summary>
        private void OnOpenWindowEnd(WindowId windowId)
        {
            if (!hideTriggers.Contains(windowId) && !targetWindow.IsOpen() && !useOpenTriggers)
            {
                WindowManager.WindowManager.Open(targetWindow.WindowId);
            }

            if (useOpenTriggers)
            {
                if (openTriggers.Contains(windowId))
                 {
                    if (!targetWindow.IsOpen())
                    {
                        WindowManager.WindowManager.Open(targetWindow.WindowId);
                    }
                }
            }

        }

        /// <summary>
        /// Ignores the target's own id, so opening the target never closes it, even if it is listed
        /// in hideTriggers.
        /// </summary>
        private void CheckWindow(WindowId windowId)
        {
            if (windowId == targetWindow.WindowId)
            {
                return;
            }

            if (hideTriggers.Contains(windowId))
            {
                if (targetWindow.IsOpen())
                {
                    targetWindow.Close();
                }
            }

        }

        private void OnOpenWindow(WindowId windowId)
        {
            CheckWindow(windowId);
        }

        private void OnDestroy()
        {
            WindowManager.WindowManager.Instance.OpenWindow -= OnOpenWindow;
            WindowManager.WindowManager.Instance.OpenWindowEnd -= OnOpenWindowEnd;
        }
    }
}
