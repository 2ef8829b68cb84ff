/*
 * Pairs a pack's bundle id and config id with the store's formatted price, currency and numeric
 * price.
 */
namespace Assets.Scripts.IAP
{
	public class LoadedIap
	{
		public string bundleId;
		public int id;
		public string formattedPrice;
		public string currency;
		public float price;
		public LoadedIap(string bundleId, int id, string formattedPrice, string currency, float price)
		{
			this.bundleId = bundleId;
			this.id = id;
			this.formattedPrice = formattedPrice;
			this.currency = currency;
			this.price = price;
		}
	}
}
