/*
 * Drives a bank purchase button. Awake creates a TimeConverter, and SetTime feeds it a time value
 * and writes hours, minutes and seconds into the localized label. SetPrice chooses between a
 * currency-symbol view and a currency-code view for a product's price.
 */
using System;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.IAP;
using UnityEngine;

namespace Assets.Scripts.UI.Components.Bank
{
	public class BucksByButton : MonoBehaviour
	{
		private void Awake()
		{
			this.timeConverter = new TimeConverter(GameController.CurrentUnixTime);
		}

		public void Enable(bool isEnable)
		{
			this.underBlock.SetActive(isEnable);
			this.container.SetActive(isEnable);
		}

		public void SetTime(int time)
		{
			this.timeConverter.UpdateTime(time);
			this.timeLabel.SetParams(new object[]
			{
				this.timeConverter.Hours,
				this.timeConverter.Minutes,
				this.timeConverter.Seconds
			});
		}

		public void SetPrice(string bundleId)
		{
			string text = MonetizationManager.Instance.GetProductCurrency(bundleId);
			// CurrencyCode and CurrencySymbol are read as parallel lists, so a code found at index
			// i is shown as the symbol at the same index; for example, a code at index 0 displays
			// CurrencySymbol[0].
			int num = GameController.ConfigManager.IAPConfig.CurrencyCode.IndexOf(text);
			bool flag = false;
			if (num != -1)
			{
				text = GameController.ConfigManager.IAPConfig.CurrencySymbol[num];
				flag = true;
			}
			else if (string.IsNullOrEmpty(text))
			{
				text = "$";
				flag = true;
			}
			// flag means a symbol was resolved, either from the config or the "$" default for an
			// empty currency; an unknown non-empty currency string is shown through the code view
			// instead.
			if (flag)
			{
				this.codeVisuzlize.gameObject.SetActive(false);
				this.symbolVisualize.gameObject.SetActive(true);
				this.symbolVisualize.SetPrice(text, MonetizationManager.Instance.GetNewProductPrice(bundleId));
			}
			else
			{
				this.codeVisuzlize.gameObject.SetActive(true);
				this.symbolVisualize.gameObject.SetActive(false);
				this.codeVisuzlize.SetPrice(text, MonetizationManager.Instance.GetNewProductPrice(bundleId));
			}
		}

		[SerializeField]
		private GameObject underBlock;

		[SerializeField]
		private UILocale timeLabel;

		[SerializeField]
		private GameObject container;

		[SerializeField]
		private CurrencuCodeVisualize codeVisuzlize;

		[SerializeField]
		private CurrencySymbolVisualize symbolVisualize;

		private TimeConverter timeConverter;
	}
}
