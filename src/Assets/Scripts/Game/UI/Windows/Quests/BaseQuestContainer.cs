/*
 * Base for the per-type content blocks inside QuestDetailsWindows. A container is picked by
 * checking the quest's type against its inspector list, and the window then drives it through
 * loading, aims, state changes and timer switches. It also tells the window how many action
 * buttons to show, which type each one is, and sets up each button it receives.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.Game.UserResources;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.Quests
{
    abstract class BaseQuestContainer : MonoBehaviour
    {
        [SerializeField] 
        private List<QuestType> questTypes; 

        public bool IsAvailableForType(QuestType type)
        {
            return questTypes.Contains(type);
        }

        public abstract void LoadInfo(BaseQuest quest, string cityName);
        public abstract void ReloadInfo(BaseQuest quest);

        public abstract void InitQuestAims(BaseQuest quest);

        public abstract void ChangeState(QuestState state);
        public abstract UseResource GetCurrentAvard();

        /// <summary>
        /// Defaults to one action button; overrides return more to make ChangeState show several
        /// buttons.
        /// </summary>
        public virtual int GetButtonCount()
        {
            return 1;
        }

        public abstract void SwitchTimers(bool needTimer);

        public abstract QuestButtonType GetButtonType(int num);
        public abstract void InitButton(QuestButton targetButton, int num);

        /// <summary>
        /// Closes the quest window through the window manager by its WindowId rather than through a
        /// window reference.
        /// </summary>
        protected void Close()
        {
            WindowManager.WindowManager.Instance.Close(WindowId.QuestWindow);
        }
    }
}
