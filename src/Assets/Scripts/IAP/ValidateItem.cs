/*
 * Immutable purchase record: product id, validation key, raw response JSON and additional payment
 * info, all set once in the constructor.
 */
namespace Assets.Scripts.IAP
{
	public class ValidateItem
	{
		public ValidateItem(string productId, string keyForValidate, string responseJson, AdditionalPaymentInfo info)
		{
			ProductId = productId;
			KeyFromValidate = keyForValidate;
			ResponseJson = responseJson;
			Info = info;
		}

		public string ProductId { get; private set; }
		public string KeyFromValidate { get; private set; }
		public string ResponseJson { get; private set; }
		public AdditionalPaymentInfo Info { get; private set; }
	}
}
