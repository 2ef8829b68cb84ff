/*
 * Validates an Android purchase by running the base validation and then sending the signature and
 * raw response JSON to the server's payment controller as a CHECK_ANDROID_PAYMENT request.
 */
namespace Assets.Scripts.IAP {
    using System;
    using Assets.Scripts.Network;
    using Assets.Scripts.Game.Logic;
    using GameAnalytics;
    using LitJson;

    public class AndroidValidator : BaseValidator {
        public AndroidValidator() {
            
        }

        #region implemented abstract members of BaseValidator

        public override void Validate(string productId, string keyForValidate, string responseJson, AdditionalPaymentInfo info) {
            base.Validate(productId, keyForValidate, responseJson, info);
            Request castleRequest = new Request(this.OnCompleteValidation, this.OnErrorValidation);
            // The request's Timeot is set to 8, and the reply goes to the inherited
            // OnCompleteValidation or OnErrorValidation callback.
            castleRequest.Timeot = 8f;
            castleRequest.Controller = Assets.Scripts.Network.Controller.PAYMENT;
            castleRequest.Action = Assets.Scripts.Network.Action.CHECK_ANDROID_PAYMENT;
            castleRequest.Params.Add("signature", keyForValidate);
            castleRequest.Params.Add("data", responseJson);
            GameController.ConnectionManager.SendRequest(castleRequest);
        }


        #endregion
    }
}
