/*
 * A countdown panel for a sale option. Init stores the end time and sets the last-chance threshold
 * to the duration multiplied by a configured fraction. Update shows the green timer until that
 * threshold, then the red timer, playing the timer sound once. At the end time it stops the sound;
 * it then pulses the red timer if the bank window is open, and invokes OnEndAction otherwise.
 * BuyOption buys the bank's unique IAP, and the result is only logged.
 */
using System;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.IAP;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.Components.Bank
{
	public class SaleOptionBankPanel : BasePromoBankPanel
	{
		[SerializeField]
		private UILocale timer;

		[SerializeField]
		private UILocale redTimer;

		[SerializeField]
		private GameObject greenNotification;

		[SerializeField]
		private GameObject redNotification;

		private float lastTime;

		private bool isActive;

		private int endOfferTime;

		private int optionOfferPosition;

		private bool isRedTimer;

		public void Init(int optionPosition, int duration, int endTime)
		{
			redNotification.SetActive(false);
			greenNotification.SetActive(true);
			((Component)redTimer).gameObject.SetActive(false);
			optionOfferPosition = optionPosition;
			endOfferTime = endTime;
			// For example, a duration of 3600 and a fraction of 0.1 give a red phase during the
			// last 360 seconds.
			lastTime = (float)duration * GameController.ConfigManager.GeneralSettings.lastChanceTimePersentage;
			isActive = true;
		}

		private void Update()
		{
			if (isActive)
			{
				TimeSpan timeSpan = TimeSpan.FromSeconds(endOfferTime - GameController.CurrentUnixTime);
				float num = endOfferTime - GameController.CurrentUnixTime;
				if (num <= lastTime)
				{
					((Component)timer).gameObject.SetActive(false);
					((Component)redTimer).gameObject.SetActive(true);
					redTimer.SetParams(timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
					greenNotification.SetActive(false);
					redNotification.SetActive(true);
					// isRedTimer makes the sound start once per red phase; it is reset at the end
					// and in OnDisable.
					if (!isRedTimer)
					{
						SoundsController.instance.PlaySound(SoundEvent.timer);
						isRedTimer = true;
					}
				}
				else
				{
					timer.SetParams(timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				}
			}
			if (GameController.CurrentUnixTime >= endOfferTime)
			{
				SoundsController.instance.StopSound(SoundEvent.timer);
				isRedTimer = false;
				isActive = false;
				// While the bank window is open the panel stays visible with a pulsing red timer;
				// otherwise the base class's OnEndAction is invoked.
				if ((UnityEngine.Object)WindowManager.WindowManager.Instance.GetOpenWindow() != (UnityEngine.Object)null && WindowManager.WindowManager.Instance.GetOpenWindow().WindowId == WindowId.BankWindow)
				{
					if (!((Component)redTimer).gameObject.activeSelf)
					{
						((Component)redTimer).gameObject.SetActive(true);
					}
					((Component)redTimer).gameObject.GetComponent<Animator>().SetBool("pulse", true);
				}
				else
				{
					OnEndAction.SafeInvoke();
				}
			}
		}

		private void OnDisable()
		{
			// Stops the timer sound so it does not keep playing after the panel is hidden.
			SoundsController.instance.StopSound(SoundEvent.timer);
			isRedTimer = false;
		}

		public void BuyOption()
		{
			int uniqueIapId = GameController.BankController.GetBankIAPs().uniqueIapId;
			PaymentHelper.Instance.OnCompletePayment += OnCompletePayment;
			PaymentHelper.Instance.BuyPackage(uniqueIapId, new AdditionalPaymentInfo
			{
				isOffer = false,
				type = Ads.ForcePointTriggerType.None,
				offerId = -1
			});
		}

		private void OnCompletePayment(bool result, string package)
		{
			// Unsubscribes on any result; the outcome is only written to the log.
			PaymentHelper.Instance.OnCompletePayment -= OnCompletePayment;
			UnityEngine.Debug.LogErrorFormat("buy {0} is {1}", package, result);
		}
	}
}
