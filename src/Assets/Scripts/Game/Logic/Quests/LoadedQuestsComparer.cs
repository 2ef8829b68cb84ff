/*
 * Sorts quests by the timer that fits each one's state, soonest first. Any quest whose timer is
 * negative goes after every quest that has a timer.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic.Quests.Quests;

namespace Assets.Scripts.Game.Logic.Quests {
    internal class LoadedQuestsComparer : IComparer<BaseQuest> {
        public int Compare(BaseQuest x, BaseQuest y) {
            int xTimer = x.GetActualTimer();
            int yTimer = y.GetActualTimer();
            if (xTimer < 0 && yTimer < 0)
                return 0;
            if (xTimer < 0)
                return 1;
            if (yTimer < 0)
                return -1;
            return xTimer - yTimer;
        }
    }
}
