/*
 * Approves purchases locally: each Validate queues the item and at once reports success for the
 * oldest queued item.
 */
using UnityEngine;

namespace Assets.Scripts.IAP
{
	public class EditorValidator : BaseValidator
	{
		public override void Validate(string productId, string keyForValidate, string responseJson, AdditionalPaymentInfo info)
		{
			base.Validate(productId, keyForValidate, responseJson, info);
			OnSuccess();
		}
	}
}
