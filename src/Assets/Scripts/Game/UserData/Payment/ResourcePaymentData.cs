/*
 * Plain record of an integer count and an integer sum.
 */
namespace Assets.Scripts.Game.UserData.Payment
{
	public class ResourcePaymentData
	{
		public int count;
		public int sum;
	}
}
