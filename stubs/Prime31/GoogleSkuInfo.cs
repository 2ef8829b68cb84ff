// Stand-in for Prime31's GoogleSkuInfo (a store product with its price).
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string title;
		public string price;
		public string productId;
		public string priceCurrencyCode;
		public long priceAmountMicros;

		public override string ToString()
		{
			return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price);
		}
	}
}
