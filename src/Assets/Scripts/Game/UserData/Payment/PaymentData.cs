/*
 * Plain record of a count, a float sum and an integer lastTime.
 */
namespace Assets.Scripts.Game.UserData.Payment
{
	public class PaymentData
	{
		public int count;
		public float sum;
		public int lastTime;
	}
}
