/*
 * Converts an integer target within a configured range into a fill value.
 */
using UnityEngine;
namespace Assets.Scripts.Game.Configs.Collections
{
    public class ProgressItem
    {
        public int targetMin = default(int);
        public int targetMax = default(int);
        public float minFillValue  = default(float);
        public float maxFillValue  = default(float);

		/// <summary>
		/// Linear mapping with a clamp: with targetMin 10, targetMax 20 and fill 0.2 to 0.6, target
		/// 15 gives 0.2 + 0.5 × 0.4 = 0.4. Targets outside the range are clamped to the fill
		/// bounds.
		/// </summary>
		public float GetFillValue(int target)
		{
			int max = targetMax - targetMin;
			int current = target - targetMin;
			return Mathf.Clamp(minFillValue + ((float)current/ (float)max) * (maxFillValue - minFillValue), minFillValue, maxFillValue);
		}
    }
}
