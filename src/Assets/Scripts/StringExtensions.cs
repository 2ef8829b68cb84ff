/*
 * String extension that parses a date in one exact format under the invariant culture, yielding
 * null on failure.
 */
using System;
using System.Globalization;

namespace Assets.Scripts
{
	public static class StringExtensions
	{
		public static DateTime? toDate(this string value, string format)
		{
			DateTime result;
			if (DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
			{
				return result;
			}
			return null;
		}
	}
}
