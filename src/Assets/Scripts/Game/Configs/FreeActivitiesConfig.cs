/*
 * Lists free activities, each with a type, an isForTutor flag, a count that defaults to 1 and an
 * id that defaults to -1.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.Configs
{
	public class FreeActivitiesConfig
	{
		public List<OneFreeActivityConfig> FreeActivities;

		public FreeActivitiesConfig()
		{}
	}

	public class OneFreeActivityConfig
	{
		public FreeActivityType type;
		public bool isForTutor;
		public int count = 1;
		public int id = -1;

		public OneFreeActivityConfig(){}
	}
}
