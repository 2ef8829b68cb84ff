/*
 * Queues purchases that are waiting for validation and reports each outcome through
 * SuccessValidate or FailsValidate. Validate only enqueues; subclasses then call one of the
 * protected completions. Each completion dequeues the oldest item, so results are matched to
 * purchases in the order they were queued.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace Assets.Scripts.IAP
{
	public class BaseValidator : IValidator
	{
		public event Action<ValidateItem, ErrorType, string> FailsValidate;
		public event Action<ValidateItem> SuccessValidate;
		private readonly Queue<ValidateItem> _validateItems = new Queue<ValidateItem>();

		public virtual void Validate(string productId, string keyForValidate, string responseJson, AdditionalPaymentInfo info)
		{
			_validateItems.Enqueue(new ValidateItem(productId, keyForValidate, responseJson, info));
		}

		protected void OnCompleteValidation(object responseData, string respnseText)
		{
			var _validateData = NextItem();
			var castReponseData = responseData as Dictionary<string, object>;
			Debug.Log(Json.Serialize(responseData));
			if (castReponseData.ContainsKey("success"))
			{
				// Codes 1 and 2 pass, and any other code fails with the code in the message. A
				// response with neither key dequeues the item without raising any event.
				var success = Int32.Parse(castReponseData["success"].ToString());
				if (success == 1 || success == 2)
				{
					SuccessValidate.SafeInvoke(_validateData);
					_validateData = null;
				}
				else
				{
					FailsValidate.SafeInvoke(_validateData, ErrorType.ValidationError, string.Format("success code => {0}", castReponseData["success"].ToString()));
					_validateData = null;
				}
			}
			else if (castReponseData.ContainsKey("error"))
			{
				FailsValidate.SafeInvoke(_validateData, ErrorType.ValidationError, castReponseData["error"].ToString());
				_validateData = null;
			}
		}

		protected void OnErrorValidation(string message)
		{
			var _validateData = NextItem();
			FailsValidate.SafeInvoke(_validateData, ErrorType.ServerError, message);
			_validateData = null;
		}

		protected void OnSuccess()
		{
			var _validateData = NextItem();
			SuccessValidate.SafeInvoke(_validateData);
			_validateData = null;
		}

		private ValidateItem NextItem()
		{
			// An empty queue yields null, which is then handed to the event handlers.
			return _validateItems.Count > 0 ? _validateItems.Dequeue() : null;
		}
	}
}
