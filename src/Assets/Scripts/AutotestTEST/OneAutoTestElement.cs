/*
 * One test step: its start time, action type, and the positional parameters its producer reads.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.AutotestTEST
{
	class OneAutoTestElement
	{
		public float time;
		public AutoTestActionType type;

		public List<float> floatParams = new List<float>();
		public List<string> stringParams = new List<string>();
	}

}
