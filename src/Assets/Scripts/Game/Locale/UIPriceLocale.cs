/*
 * Price label built on UILocale. Each SetParams call first resets to the serialized default token.
 * It then shows FREE_LABEL and hides the money icon for zero or negative prices, or passes the
 * price through plain, short ("1.5 M") or space-separated ("15 000") formatting, depending on the
 * serialized flags.
 */
namespace Assets.Scripts.Game.Locale
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Assets.Scripts.Game.Locale;
	using UnityEngine;

	public class UIPriceLocale : UILocale
	{
		private const string separator = " ";

		[SerializeField]
		private GameObject moneyIcon;
		[SerializeField]
		private bool UseShortFormat = true;
		[SerializeField]
		private bool UseSeperatorFormat = true;
		[SerializeField]
		private bool GlobalFormat;

		[SerializeField]
		private string defaultToken = "DEBUG_JUST_TEXT";
		private string _defaultToken;

		private int[] ranks = {1000000000, 1000000};
		private string[] names = {"B", "M"};


		private void Awake()
		{
			// Chains the base Awake so the locale subscription and component lookups still happen.
			base.Awake();
			if (string.IsNullOrEmpty(token))
			{
				Token = "DEBUG_JUST_TEXT";
			}

			_defaultToken = token;
		}

		public void ResetDefaultToken()
		{
			_defaultToken = defaultToken;
		}

		public override void SetParams(params object[] param)
		{
			ResetDefaultToken();
			SetNewToken(defaultToken);
			int price;
			// A non-numeric value, or a count other than one, leaves the default token text in
			// place.
			if (param.Count() != 1 || !int.TryParse(param[0].ToString(), out price))
			{
				return;
			}

			if (price <= 0)
			{
				if (moneyIcon != null)
					moneyIcon.SetActive(false);

				SetNewToken("FREE_LABEL");
				return;
			}

			if (moneyIcon != null)
				moneyIcon.SetActive(true);


			// With GlobalFormat off the price is shown raw, and the short format takes priority
			// over separators.
			if (!GlobalFormat)
			{
				base.SetParams(new object[] {price});
				return;
			}

			if (UseShortFormat)
			{
				base.SetParams(new object[] {ShortFormat(price)});
				return;
			}

			if (UseSeperatorFormat)
			{
				base.SetParams(new object[] {SeparatorFormat(price)});
				return;
			}

			base.SetParams(new object[] {price});
		}

		/// <summary>
		/// Rounds to 10 to the power of (digits of the number minus digits of the rank plus one):
		/// 12,345,678 against 1,000,000 rounds to hundreds, 12,345,700, giving "12.3457 M". Below a
		/// million the plain digits are returned. The comma replace covers cultures that use a
		/// comma as the decimal separator.
		/// </summary>
		private string ShortFormat(int number)
		{
			for (int i = 0; i < ranks.Length; i++)
			{
				if (number >= ranks[i])
				{
					var length = Math.Pow(10, (number.ToString().Length - ranks[i].ToString().Length + 1));

					long roundNumb = (long) Math.Round(number/length);
					roundNumb *= ((long) Math.Pow(10, number.ToString().Length - ranks[i].ToString().Length + 1));

					double str = (roundNumb / (double)ranks[i]);
					string shortString = string.Format("{0} {1}", str, names[i]);
					shortString = shortString.Replace(",", ".");
					return shortString;
				}
			}

			return number.ToString();
		}

		/// <summary>
		/// Groups are collected lowest first, so 1,234,567 yields 567, 234, 1 and is joined back in
		/// reverse as "1 234 567".
		/// </summary>
		private string SeparatorFormat(int number)
		{
			if (number <= 999)
				return number.ToString();

			List<string> separatingGroups = new List<string>();

			// While number value isn't 0, separating it by parts.
			while(number > 0)
			{
				int capacity = number % 1000;
				string strCap = capacity.ToString();
				if (number / 1000 > 0)
				{
					// For example: 15000 -> 15 and 20000 -> 20 aren't empty values, and string format needs to be like "15 000".
					// So if string cap length is less then 3, we add "0" while length isn't equals 3.
					// This operation need to save format of output (like "015" instead of "15").
					for(; strCap.Length < 3; strCap = strCap.Insert(0, "0"));
				}

				separatingGroups.Add(strCap);

				// Divide number to remove last processed group (example, 15000 will be 15)
				number /= 1000;
			}

			string formattedString = string.Empty;
			// formatting.
			for (int currentIndex = separatingGroups.Count - 1; currentIndex >= 0; --currentIndex)
			{
				formattedString += separatingGroups[currentIndex];
				if (currentIndex != 0)
				{
					formattedString += separator;
				}
			}

			return formattedString;
		}
	}
}
