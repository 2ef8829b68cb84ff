using System;

namespace Assets.Scripts.IAP
{
	public interface IValidator
	{
		event Action<ValidateItem, ErrorType, string> FailsValidate;
		event Action<ValidateItem> SuccessValidate;

		void Validate(string productId, string keyForValidate, string responseJson, AdditionalPaymentInfo info);
	}
}
