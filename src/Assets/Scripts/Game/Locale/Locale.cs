/*
 * Loads a CSV localization table from Resources and returns strings in the current language. Each
 * row holds the key and then one column per language, in the order of the configured languages
 * list, so the active language's index plus one selects the column. Init takes the language from
 * the saved preference, else the device language when the config allows it, else the config
 * default. SetLocale saves the choice and raises OnChangeLocale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Locale
{
	public class Locale
	{
		#region Singleton

		private static Locale _instance;

		public static Locale Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Locale();
				}
				return _instance;
			}
		}

		#endregion

		#region Fields

		public event Action OnChangeLocale;

		/// <summary>
		/// Maps a trimmed key to its whole CSV row; index 0 of the row is the key itself.
		/// </summary>
		private readonly Dictionary<string, string[]> table = new Dictionary<string, string[]>();
		private List<string> languages = new List<string>();
		private string currentLocale = string.Empty;
		/// <summary>
		/// Column of the active language: its index in languages plus one.
		/// </summary>
		private int currentColumn = 1;

		#endregion

		#region Public

		public void Init(string fileName)
		{
			table.Clear();
			LoadTable(fileName);

			LocalizationConfig config = GameController.ConfigManager != null ? GameController.ConfigManager.Localization : null;
			// Without a config, or with an empty language list, "en" is the only language.
			languages = config != null && config.languages != null && config.languages.Count > 0
				? new List<string>(config.languages)
				: new List<string> { "en" };

			string locale = PlayerPrefs.GetString(Constants.PrefNames.CURRENT_LOCALE, string.Empty);
			if (!languages.Contains(locale))
			{
				locale = null;
				if (config != null && config.useDeviceLanguage)
				{
					string device = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
					if (languages.Contains(device))
					{
						locale = device;
					}
				}
				if (locale == null)
				{
					int index = config != null ? config.defaultLanguage : 0;
					// A default index outside the list falls back to the first language.
					locale = languages[index >= 0 && index < languages.Count ? index : 0];
				}
			}

			SetLocale(locale);
		}

		public string GetLocale(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return string.Empty;
			}

			string[] values;
			if (!table.TryGetValue(key, out values))
			{
				// Unknown keys come back unchanged, so the raw key is what shows on screen.
				return key;
			}

			if (currentColumn < values.Length && !string.IsNullOrEmpty(values[currentColumn]))
			{
				return values[currentColumn];
			}

			// нет перевода на текущий язык - берём первый язык таблицы
			return values.Length > 1 && !string.IsNullOrEmpty(values[1]) ? values[1] : key;
		}

		public void SetLocale(string locale)
		{
			int index = languages.IndexOf(locale);
			// Unknown codes leave the language, the saved preference and the listeners untouched.
			if (index < 0)
			{
				Debug.LogWarning("Locale: unknown language " + locale);
				return;
			}

			currentLocale = locale;
			currentColumn = index + 1;
			PlayerPrefs.SetString(Constants.PrefNames.CURRENT_LOCALE, locale);
			PlayerPrefs.Save();

			OnChangeLocale.SafeInvoke();
		}

		public string GetCurrentLocale()
		{
			return currentLocale;
		}

		public void Destroy()
		{
			// Drops all listeners and the singleton; the next Instance call builds an empty Locale
			// that needs Init again.
			OnChangeLocale = null;
			_instance = null;
		}

		#endregion

		#region Private

		private void LoadTable(string fileName)
		{
			// Resources.Load берёт путь без расширения
			string resourceName = Path.ChangeExtension(fileName, null);
			TextAsset asset = Resources.Load<TextAsset>(resourceName);
			if (asset == null)
			{
				Debug.LogError("Locale: no localization file " + fileName);
				return;
			}

			List<string[]> rows = ParseCsv(asset.text);
			// первая строка - заголовок
			for (int i = 1; i < rows.Count; i++)
			{
				string[] row = rows[i];
				if (row.Length == 0 || string.IsNullOrEmpty(row[0]))
				{
					continue;
				}
				// A later row with the same trimmed key replaces an earlier one; only the key is
				// trimmed, not the values.
				table[row[0].Trim()] = row;
			}
		}

		/// <summary>
		/// Small CSV reader. Inside quotes, commas and line breaks stay part of the field and a
		/// doubled quote is one literal quote. CR is dropped and LF ends a row. The line
		/// a,"b,""c""" yields the two fields a and b,"c".
		/// </summary>
		private static List<string[]> ParseCsv(string text)
		{
			var rows = new List<string[]>();
			var row = new List<string>();
			var field = new StringBuilder();
			bool inQuotes = false;

			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (inQuotes)
				{
					if (c == '"')
					{
						if (i + 1 < text.Length && text[i + 1] == '"')
						{
							field.Append('"');
							i++;
						}
						else
						{
							inQuotes = false;
						}
					}
					else
					{
						field.Append(c);
					}
					continue;
				}

				switch (c)
				{
					case '"':
						// A quote outside quoted mode opens it even in mid-field, and the quoted
						// text joins the current field.
						inQuotes = true;
						break;
					case ',':
						row.Add(field.ToString());
						field.Length = 0;
						break;
					case '\r':
						break;
					case '\n':
						row.Add(field.ToString());
						field.Length = 0;
						rows.Add(row.ToArray());
						row.Clear();
						break;
					default:
						field.Append(c);
						break;
				}
			}

			// Flushes a last row that has no trailing newline; a final newline adds no empty row.
			if (field.Length > 0 || row.Count > 0)
			{
				row.Add(field.ToString());
				rows.Add(row.ToArray());
			}

			return rows;
		}

		#endregion
	}
}
