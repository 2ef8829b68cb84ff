/*
 * Shows a price next to a currency code, splitting the invariant-culture float text at the dot
 * into separate whole and fractional labels.
 */
using System.Globalization;
using Assets.Scripts.Game.Locale;
using UnityEngine;

namespace Assets.Scripts.UI.Components.Bank
{
	public class CurrencuCodeVisualize : MonoBehaviour
	{
		public void SetPrice(string currencyCode, float price)
		{
			this.curCodeLabel.SetParams(new object[]
			{
				currencyCode
			});
			// For example, 4.99 gives "4" and "99", while 5 gives only "5", so the fractional
			// label is hidden.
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
		private UILocale curCodeLabel;

		[SerializeField]
		private UILocale totalNumber;

		[SerializeField]
		private UILocale fractionalNumber;
	}
}
