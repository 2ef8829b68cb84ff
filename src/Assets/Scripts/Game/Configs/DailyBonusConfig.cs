/*
 * Data shapes for daily bonus settings: a list of bonuses, each with an index and pack contents,
 * plus a bonus period.
 */
using System.Collections.Generic;
using Assets.Scripts.IAP;

namespace Assets.Scripts.Game.Configs
{
	public class DailyBonusConfig
	{
		public List<OneDailyBonus> bonuses;
		public int bonusPeriod;

		public DailyBonusConfig()
		{
		}
	}

	public class OneDailyBonus
	{
		public int index;
		public List<PackContent> content;

		public OneDailyBonus()
		{
		}
	}
}
