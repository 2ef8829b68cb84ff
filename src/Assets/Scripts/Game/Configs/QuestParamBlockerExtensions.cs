using System.Collections.Generic;
using Assets.Scripts.Game.Logic.Quests;

namespace Assets.Scripts.Game.Configs
{
	public static class QuestParamBlockerExtensions
	{
		/// <summary>
		/// The first entry whose user story is open for this quest type; the first entry when none is.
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
