// Stand-in for Prime31's GooglePurchase (a Google Play purchase), the fields the game reads.
namespace Prime31
{
	public class GooglePurchase
	{
		public string orderId;
		public string productId;
		public string originalJson;
		public string signature;

		public override string ToString()
		{
			return string.Format("<GooglePurchase> productId: {0}, orderId: {1}", productId, orderId);
		}
	}
}
