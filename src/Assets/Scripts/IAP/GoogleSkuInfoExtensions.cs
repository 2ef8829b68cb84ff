/*
 * Converts a Google Play SKU price from micro-units to currency units, so 990000 micros becomes
 * 0.99.
 */
using Prime31;

namespace Assets.Scripts.IAP
{
	public static class GoogleSkuInfoExtensions
	{
		public static double GetPrice(this GoogleSkuInfo info)
		{
			return info.priceAmountMicros / 1000000.0;
		}
	}
}
