/*
 * Describes one trigger condition: its type, value and time comparers, a time interval,
 * parameters, a flag, and a required count that defaults to one.
 */
using System.Collections.Generic;
using Assets.Scripts.Ads;

namespace Assets.Scripts.Game.Configs
{
	public class ForcePointTriggerConfig
	{
		public ForcePointTriggerType triggerType;
		public Comparer comparer;
		public Comparer timeComparer;
		public int timeInterval;
		public int triggerCount = 1;
		public List<int> triggersParams;

		public bool IsFirstCondition;
	}
}
