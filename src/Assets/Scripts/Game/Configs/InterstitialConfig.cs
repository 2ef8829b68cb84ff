/*
 * Holds interstitial timer bands and picks the band for a given time value, plus a global interval
 * and a start cooldown that defaults to 120.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Configs
{
	public class InterstitialConfig
	{
		public List<InterstitialTimeInterval> interstitialTimers;
		public int globalTimeInterval;
		public int startCooldown = 120;

		public InterstitialConfig()
		{}

		/// <summary>
		/// Returns the first band holding currentTime, with min inclusive and max exclusive. A max
		/// of -1 means no upper limit. With bands 0 to 60 and 60 to -1, a time of 60 picks the
		/// second band. A null list or no match gives null.
		/// </summary>
		public InterstitialTimeInterval GetInterstitialTimer(int currentTime)
		{
			if(interstitialTimers == null)
			{
				return null;
			}

			for(int i=0; i < interstitialTimers.Count; i++)
			{
				if(interstitialTimers[i].max == -1)
				{
					if(interstitialTimers[i].min <= currentTime)
					{
						return interstitialTimers[i];
					}
				}
				else if(interstitialTimers[i].min <= currentTime && interstitialTimers[i].max > currentTime)
				{
					return interstitialTimers[i];
				}
			}

			return null;
		}
	}

	public class InterstitialTimeInterval
	{
		[UniqueField]
		public int id;
		public int min;
		public int max;
		public List<ForcePointTriggerConfig> interstitialTriggers;
	}
}
