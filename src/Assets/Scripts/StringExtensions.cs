using System;
using System.Globalization;

namespace Assets.Scripts
{
	/// <summary>
	/// Разбор строк конфигов
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// Дата из строки в заданном формате (например "dd/MM/yyyy HH:mm:ss"), null - если строка не в этом формате
		/// </summary>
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
