/*
 * Plain data holder pairing a count with a target time value.
 */
namespace Assets.Scripts.Push
{
	public class TmpCarPushData
	{
		public int count;
		public int targetTime;
	}
}
