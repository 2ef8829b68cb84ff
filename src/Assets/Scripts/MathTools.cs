/*
 * Angle helpers in degrees: NormalizeAngle subtracts 360 once from values above 360, and
 * IsPositiveSin is false only for [90, 270).
 */
using UnityEngine;

namespace Assets.Scripts
{
	internal class MathTools
	{
		public static float NormalizeAngle(float angle)
		{
			if (angle > 360f)
			{
				angle -= 360f;
			}
			return angle;
		}

		public static bool IsPositiveSin(float angle)
		{
			if (angle >= 90f && angle < 270f)
			{
				return false;
			}
			return true;
		}
	}
}
