using Prime31;

namespace Assets.Scripts.IAP
{
	public static class GoogleSkuInfoExtensions
	{
		/// <summary>The store price of the product in its currency (the store gives it in micros).</summary>
		public static double GetPrice(this GoogleSkuInfo info)
		{
			return info.priceAmountMicros / 1000000.0;
		}
	}
}
