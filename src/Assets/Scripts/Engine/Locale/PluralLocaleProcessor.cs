using System;
using System.Globalization;

namespace Assets.Scripts.Engine.Locale
{
	/// <summary>
	/// Макрос [#plural|номер параметра|форма1|форма2|форма5]: форма слова для числа из параметров.
	/// Три формы - правила русского языка (1 день, 2 дня, 5 дней), две формы - английского (1 day, 2 days).
	/// </summary>
	internal class PluralLocaleProcessor : ILocaleProcessor
	{
		public string Process(string[] commands, object[] objects)
		{
			if (commands.Length < 3)
			{
				return string.Empty;
			}

			int index;
			long number = 0;
			if (int.TryParse(commands[1], out index) && objects != null && index >= 0 && index < objects.Length && objects[index] != null)
			{
				try
				{
					number = Math.Abs(Convert.ToInt64(objects[index], CultureInfo.InvariantCulture));
				}
				catch (Exception)
				{
					number = 0;
				}
			}

			if (commands.Length < 5)
			{
				return number == 1 ? commands[2] : commands[commands.Length - 1];
			}

			long mod10 = number % 10;
			long mod100 = number % 100;
			if (mod10 == 1 && mod100 != 11)
			{
				return commands[2];
			}
			if (mod10 >= 2 && mod10 <= 4 && (mod100 < 12 || mod100 > 14))
			{
				return commands[3];
			}
			return commands[4];
		}
	}
}
