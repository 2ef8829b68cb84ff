/*
 * Keeps the quest panel window open only while the camera path is at the main view. On a
 * transition end it opens the panel for Main and closes it for any other path, and any transition
 * that starts toward Main also closes it until that transition ends. ProxyController requests are
 * forwarded to the quest map, and the balloon text switches between two inspector tokens depending
 * on the tutorial's quest flag. OnDestroy removes exactly the handlers that Awake adds.
 */
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows.WindowData;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    public class QuestPanelWindow : BaseWindow
    {
        [SerializeField] private QuestMap questMap;

        [SerializeField] private UILocale baloonText;

        /// <summary>
        /// Locale tokens set in the inspector and chosen by SetBaloonLocale.
        /// </summary>
        [SerializeField]
        private string canGenerateToken;
        [SerializeField]
        private string cannotGenerateToken;

        void Awake()
        {
            GameController.ViewPathController.OnTransitionStart += OnTransitionStartCallback;
            GameController.ViewPathController.OnTransitionEnd += OnTransitionEndCallback;
            GameController.ProxyController.OnOpenQuestWindow += ProxyControllerOnOnOpenQuestWindow;
            SetBaloonLocale();
        }

        void OnDestroy()
        {
            GameController.ViewPathController.OnTransitionStart -= OnTransitionStartCallback;
            GameController.ViewPathController.OnTransitionEnd -= OnTransitionEndCallback;
            GameController.ProxyController.OnOpenQuestWindow -= ProxyControllerOnOnOpenQuestWindow;
        }
        /// <summary>
        /// The null check skips forwarding when no quest map is assigned.
        /// </summary>
        private void ProxyControllerOnOnOpenQuestWindow(int questId)
        {
            if (questMap != null)
            {
                questMap.OpenQuestWindow(questId);
            }
        }
        private void OnTransitionEndCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.Main)
            {
                // The window reopens itself under its own windowId with no window data; the
                // balloon text is refreshed on each reopen.
                WindowManager.WindowManager.Instance.Open(new OpenData(windowId, null), false);
                SetBaloonLocale();
            }
            else
            {
                WindowManager.WindowManager.Instance.Close(windowId);
            }
        }

        private void SetBaloonLocale()
        {
            if (GameController.UserData.tutorialData.wasQuest)
            {
                baloonText.SetNewToken(canGenerateToken);
            }
            else
            {
                baloonText.SetNewToken(cannotGenerateToken);
            }
        }

        private void OnTransitionStartCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.Main)
            {
                WindowManager.WindowManager.Instance.Close(windowId);
            }
        }
    }
}
