/*
 * Defines what every race step panel provides: filling itself from a race quest, a button colour,
 * and handling a press that returns true when the parent panel should close.
 */
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Logic.Quests.Quests;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.Quests.Races
{
    internal abstract class BaseRaceContainer : MonoBehaviour
    {
        public abstract void FillData(SimpleRaceQuest quest);
        public abstract QuestButtonType GetButtonType(int num);
        public abstract bool OnProgress(WorkshopButton workshopButton, int num);

        public virtual void InitTargetButton(QuestButton targetButton, int num)
        {
        }

        /// <summary>
        /// Steps show a single button unless they override this.
        /// </summary>
        public virtual int GetButtonCount()
        {
            return 1;
        }
    }
}
