using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Assets.Scripts.Engine.Locale
{
	/// <summary>
	/// Обработка макросов в строках локализации перед string.Format.
	/// Макрос пишется как [#имя|аргумент|аргумент...], например "{0} [#plural|0|день|дня|дней]":
	/// он заменяется тем, что вернёт обработчик (ILocaleProcessor) с этим именем.
	/// </summary>
	public class MacrosProcessor
	{
		#region Singleton

		private static MacrosProcessor _instance;

		public static MacrosProcessor Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new MacrosProcessor();
				}
				return _instance;
			}
		}

		#endregion

		#region Fields

		private static readonly Regex MacroRegex = new Regex(@"\[#([^\[\]]+)\]");

		private readonly Dictionary<string, ILocaleProcessor> processors;

		#endregion

		private MacrosProcessor()
		{
			processors = new Dictionary<string, ILocaleProcessor>();
			processors.Add("plural", new PluralLocaleProcessor());
		}

		public string PreprocessString(string format, object[] parameters)
		{
			if (string.IsNullOrEmpty(format) || format.IndexOf("[#", System.StringComparison.Ordinal) < 0)
			{
				return format;
			}

			return MacroRegex.Replace(format, match =>
			{
				string[] commands = match.Groups[1].Value.Split('|');
				ILocaleProcessor processor;
				if (!processors.TryGetValue(commands[0].Trim().ToLowerInvariant(), out processor))
				{
					UnityEngine.Debug.LogWarning("locale macros not found: " + commands[0]);
					return match.Value;
				}
				return processor.Process(commands, parameters);
			});
		}
	}
}
