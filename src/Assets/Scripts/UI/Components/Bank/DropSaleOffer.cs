/*
 * Runs the countdown of a timed sale panel. Init stores the duration, the end time in Unix seconds
 * and a last-chance threshold. UpdateState is called from Init and then every frame, and switches
 * from the normal timer to a red timer with a sound once the remaining time falls under the
 * threshold. After the end time passes, it stops the sound and either makes the red timer pulse
 * while the bank window is open or invokes OnEndAction.
 */
using System;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.Components.Bank
{
	public class DropSaleOffer : BasePromoBankPanel
	{
		public void Init(int duration, int endTime)
		{
			this.redNotification.SetActive(false);
			this.greenNotification.SetActive(true);
			this.redTimer.gameObject.SetActive(false);
			this.dropDuration = duration;
			this.dropEndTime = endTime;
			// For example, a 3600-second drop with a percentage of 0.1 gives a 360-second
			// last-chance window.
			this.lastTime = (float)this.dropDuration * GameController.ConfigManager.GeneralSettings.lastChanceTimePersentage;
			this.isActive = true;
			this.UpdateState();
		}

		private void Update()
		{
			this.UpdateState();
		}

		private void UpdateState()
		{
			if (this.isActive)
			{
				// TimeSpan.Hours is only the hours component, so any whole days in the remaining
				// time are not shown.
				TimeSpan timeSpan = TimeSpan.FromSeconds((double)(this.dropEndTime - GameController.CurrentUnixTime));
				float num = (float)(this.dropEndTime - GameController.CurrentUnixTime);
				if (num <= this.lastTime)
				{
					this.timer.gameObject.SetActive(false);
					this.redTimer.gameObject.SetActive(true);
					this.redNotification.SetActive(true);
					this.greenNotification.SetActive(false);
					this.redTimer.SetParams(new object[]
					{
						timeSpan.Hours,
						timeSpan.Minutes,
						timeSpan.Seconds
					});
					// isRedTimer makes the timer sound start once per red phase rather than on
					// every frame.
					if (!this.isRedTimer)
					{
						SoundsController.instance.PlaySound(SoundEvent.timer);
						this.isRedTimer = true;
					}
				}
				else
				{
					this.timer.SetParams(new object[]
					{
						timeSpan.Hours,
						timeSpan.Minutes,
						timeSpan.Seconds
					});
				}
			}
			// This check sits outside isActive, so it runs on every call after the end time, not
			// only on the first one.
			if (GameController.CurrentUnixTime >= this.dropEndTime)
			{
				SoundsController.instance.StopSound(SoundEvent.timer);
				this.isRedTimer = false;
				this.isActive = false;
				if (WindowManager.WindowManager.Instance.GetOpenWindow() != null && WindowManager.WindowManager.Instance.GetOpenWindow().WindowId == WindowId.BankWindow)
				{
					if (!this.redTimer.gameObject.activeSelf)
					{
						this.redTimer.gameObject.SetActive(true);
					}
					this.redTimer.gameObject.GetComponent<Animator>().SetBool("pulse", true);
				}
				else
				{
					Extensions.SafeInvoke(this.OnEndAction);
				}
			}
		}

		/// <summary>
		/// Disabling stops the sound and resets isRedTimer, so a later red phase plays it again.
		/// </summary>
		private void OnDisable()
		{
			SoundsController.instance.StopSound(SoundEvent.timer);
			this.isRedTimer = false;
		}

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

		private int dropDuration;

		private int dropEndTime;

		private bool isRedTimer;
	}
}
