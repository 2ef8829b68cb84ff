/*
 * Shows a price after a currency symbol, writing the whole part and the fractional part of the
 * float text to separate labels.
 */
using System.Globalization;
using Assets.Scripts.Game.Locale;
using UnityEngine;

namespace Assets.Scripts.UI.Components.Bank
{
	public class CurrencySymbolVisualize : MonoBehaviour
	{
		public void SetPrice(string symbol, float price)
		{
			this.symbol.SetParams(new object[]
			{
				symbol
			});
			// Invariant culture keeps the separator a dot in every locale. An integral price such
			// as 3 has no fractional part, so that label is hidden.
			string[] array = price.ToString(CultureInfo.InvariantCulture).Split(new char[]
			{
				'.'
			});
			this.totalNumber.SetParams(new object[]
			{
				array[0]
			});
			if (array.Length > 1)
			{
				this.fractionalNumber.SetParams(new object[]
				{
					array[1]
				});
			}
			else
			{
				this.fractionalNumber.gameObject.SetActive(false);
			}
		}

		[SerializeField]
		private UILocale symbol;

		[SerializeField]
		private UILocale totalNumber;

		[SerializeField]
		private UILocale fractionalNumber;
	}
}
