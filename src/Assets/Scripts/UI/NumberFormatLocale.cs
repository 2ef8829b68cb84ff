/*
 * Formats an integer parameter before handing it to the base localized label. SetParams parses the
 * first argument as an int. Depending on three inspector switches, it then passes the value
 * through raw, as a short rank string such as "1.5 M", or with space-separated thousands groups.
 * ShortFormat and SeparatorFormat are independent helpers, and each returns plain ToString for
 * values below its threshold.
 */
using Assets.Scripts.Game.Locale;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI
{
    class NumberFormatLocale : UILocale
    {
        [SerializeField]
        private bool GlobalFormat;
        [SerializeField]
        private bool UseShortFormat = true;
        [SerializeField]
        private bool UseSeperatorFormat = true;

        /// <summary>
        /// Ranks are checked largest first, and the first match picks the suffix at the same index
        /// in names.
        /// </summary>
        private int[] ranks = { 1000000000, 1000000 };
        private string[] names = { "B", "M" };

        private const string separator = " ";

        public override void SetParams(params object[] param)
        {
            int value = 0;
            // Only the first argument is inspected, so at least one is expected; if it does not
            // parse as an int, the original array is forwarded unchanged.
            if (int.TryParse(param[0].ToString(), out value))
            {
                if (GlobalFormat == false)
                {
                    base.SetParams(value);
                    return;
                }
                // Short format takes precedence, and separator format applies only when short
                // format is switched off.
                if (UseShortFormat)
                {
                    base.SetParams(ShortFormat(value));
                    return;
                }
                if (UseSeperatorFormat)
                {
                    base.SetParams(SeparatorFormat(value));
                    return;
                }
                base.SetParams(value);

            }
            else
            {
                base.SetParams(param);
            }
        }

        private string ShortFormat(int number)
        {
            for (int i = 0; i < ranks.Length; i++)
            {
                if (number >= ranks[i])
                {
                    // Example: 1234567 against 1000000 gives the exponent 7 - 7 + 1 = 1. 1234567 /
                    // 10 rounds to 123457, is scaled back to 1234570 below, and divides to
                    // 1.23457, printed as "1.23457 M". Math.Round here rounds midpoints to even.
                    long fix = (long)Math.Round(number / Math.Pow(10, (number.ToString().Length - ranks[i].ToString().Length + 1)));
                    fix *= (long)Math.Pow(10, (number.ToString().Length - ranks[i].ToString().Length + 1));
                    double result = (double)(fix) / (double)ranks[i];
                    string resultStr = string.Format("{0} {1}", result, names[i]);
                    // A culture that prints a decimal comma would give "1,5"; the comma is
                    // replaced so the output uses a dot.
                    resultStr = resultStr.Replace(",", ".");
                    return resultStr;
                }
            }
            return number.ToString();
        }

        private string SeparatorFormat(int number)
        {           
            // Negative values and anything up to 999 skip grouping.
            if (number > 999)
            {
                var result = new List<string>();
                while (number > 0)
                {
                    int fix = number % 1000;
                    string fixStr = fix.ToString();  
                    // Only a group with a higher group before it is zero-padded, so 1005 yields
                    // "005" then "1", joined as "1 005".
                    if (number / 1000 > 0)
                    {
                        while (fixStr.Length < 3)
                        {
                            fixStr = fixStr.Insert(0, "0");
                        }
                    }                    
                    result.Add(fixStr);

                    number = number / 1000;
                }

                string resultStr = string.Empty;
                // Groups were collected lowest first, so they are appended in reverse with the
                // separator between them.
                for (int i = result.Count - 1; i >= 0; i--)
                {
                    resultStr += result[i];
                    if (i != 0)
                    {
                        resultStr += separator;
                    }
                }

                return resultStr;
            }

            return number.ToString();
        }
    }
}
