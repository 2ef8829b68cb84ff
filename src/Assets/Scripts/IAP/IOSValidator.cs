/*
 * Sends an iOS receipt to the game server for checking. The base class queues the item first, and
 * the request's completion and error callbacks then drive the base class's queue handlers.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Network;

namespace Assets.Scripts.IAP
{
	public class IOSValidator : BaseValidator
	{
		public override void Validate(string productId, string keyForValidate, string responseJson, AdditionalPaymentInfo info)
		{
			base.Validate(productId, keyForValidate, responseJson, info);
			var iapValidator = new Request(OnCompleteValidation, OnErrorValidation);
			iapValidator.Timeot = 8;
			iapValidator.Controller = Controller.PAYMENT;
			iapValidator.Action = Action.CHECK_IOS_PAYMENT;
			iapValidator.Params.Add("receipt", keyForValidate);
			GameController.ConnectionManager.SendRequest(iapValidator);
		}
	}
}
