using System.Collections.Generic;
using Assets.Scripts.Game.Logic.Quests;

namespace Assets.Scripts.Game.Configs
{
    public static class QuestParamBlockerExtensions
    {
        /// <summary>
        /// Returns the first entry whose Check accepts questType. With no match it falls back to
        /// the first entry, and a null or empty list gives null.
        /// </summary>
        public static T GetQuestParam<T>(this List<T> list, QuestType questType) where T : QuestParamBlocker
        {
            if (list == null || list.Count == 0)
            {
                return null;
            }

            foreach (var param in list)
            {
                if (param.Check(questType))
                {
                    return param;
                }
            }

            return list[0];
        }
    }
}
