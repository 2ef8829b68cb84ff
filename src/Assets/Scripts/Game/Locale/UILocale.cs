/*
 * Keeps a UI Text showing the localized string for a token. Awake subscribes to locale changes and
 * caches components. Start, locale changes and SetNewToken refresh the cached localized string,
 * while the Set*Params methods store format arguments and fetch the string only if it is still
 * missing before redrawing. UpdateText runs the string through the macro preprocessor and
 * string.Format when arguments exist, and otherwise shows it as is.
 */
namespace Assets.Scripts.Game.Locale
{
	using System;
	using Assets.Scripts.Engine.Locale;
	using UnityEngine;
	using UnityEngine.UI;
	using Assets.Scripts.Game.Logic;

	public class UILocale : MonoBehaviour
	{
		[SerializeField]
		protected string Token = "DEBUG_JUST_TEXT";

		private object[] parameters;
		private Text cachedText;
		private Outline outlineText;

		private string cachedTokenValue;

		/// <summary>
		/// Looks the component up on first use in case Awake has not run yet.
		/// </summary>
		public Outline OutlineText
		{
			get
			{
				if (outlineText == null)
				{
					outlineText = GetComponent<Outline>();
				}

				return outlineText;
			}
		}

		public string token { get { return Token; } }

		protected void Awake()
		{
			Locale.Instance.OnChangeLocale += OnChangeLocale;

			this.cachedText = gameObject.GetComponent<Text>();
			this.outlineText = GetComponent<Outline>();
		}

		private void Start()
		{
			this.cachedTokenValue = Locale.Instance.GetLocale(Token);
			this.UpdateText();
		}

		private void OnChangeLocale()
		{
			this.cachedTokenValue = Locale.Instance.GetLocale(Token);
			this.UpdateText();
		}

		private void OnDestroy()
		{
			Locale.Instance.OnChangeLocale -= OnChangeLocale;
		}

		public virtual void SetParams (params object[] param)
		{
			this.parameters = param;
			// SetParams can run before Start, so the localized string is fetched here when it is
			// not cached yet.
			if (this.cachedTokenValue == null)
			{
				this.cachedTokenValue = Locale.Instance.GetLocale(Token);
			}
			this.UpdateText();
		}

		/// <summary>
		/// Formats non-negative seconds as hh:mm:ss from the TimeSpan parts, so whole days are
		/// dropped: 90061 seconds (1 day, 1 h, 1 min, 1 s) shows as 01:01:01. A negative value is
		/// passed through as the raw number.
		/// </summary>
		public virtual void SetTimeParams (int second)
		{
			if (second < 0)
			{
				this.SetParams(new object[] {(second)});
				return;
			}

			TimeSpan islandTimer = TimeSpan.FromSeconds(second);

			var hour = string.Format("{0:D2}:{1:D2}:{2:D2}", islandTimer.Hours, islandTimer.Minutes, islandTimer.Seconds);

			this.parameters = new object[] { hour };
			if (this.cachedTokenValue == null)
			{
				this.cachedTokenValue = Locale.Instance.GetLocale(Token);
			}
			this.UpdateText();
		}

		/// <summary>
		/// Shows only the largest nonzero unit with its localized word: 3700 seconds gives hours 1,
		/// formatted as " 1 &lt;hours word&gt;" with a leading space from the empty prefix. Zero
		/// falls back to SetTimeParams, which gives 00:00:00.
		/// </summary>
		public virtual void SetAliquotTimeParams(int second)
		{
			if (second < 0)
			{
				this.SetParams(new object[] { (second) });
				return;
			}

			TimeSpan islandTimer = TimeSpan.FromSeconds(second);


			string hourString = string.Empty;

			if (islandTimer.Days != 0)
			{
				int days = islandTimer.Days;
				var daysString = GameController.ConfigManager.LocaleKeyWordConfig.Days;
				hourString = string.Format("{2} {0} {1}", days, Locale.Instance.GetLocale(daysString), hourString);
			}else if (islandTimer.Hours != 0)
			{
				int hours = islandTimer.Hours;
				var hoursString = GameController.ConfigManager.LocaleKeyWordConfig.Hours;
				hourString = string.Format("{2} {0} {1}", hours, Locale.Instance.GetLocale(hoursString), hourString);
			}else if (islandTimer.Minutes != 0)
			{
				int minutes = islandTimer.Minutes;
				var minutesString = GameController.ConfigManager.LocaleKeyWordConfig.Minutes;
				hourString = string.Format("{2} {0} {1}", minutes, Locale.Instance.GetLocale(minutesString), hourString);
			}
			else if (islandTimer.Seconds != 0)
			{
				int seconds = islandTimer.Seconds;
				var secondString = GameController.ConfigManager.LocaleKeyWordConfig.Seconds;
				hourString = string.Format("{2} {0} {1}", seconds, Locale.Instance.GetLocale(secondString), hourString);
			}
			else
			{
				this.SetTimeParams(second);
				return;
			}

			this.parameters = new object[] { hourString };

			if (this.cachedTokenValue == null)
			{
				this.cachedTokenValue = Locale.Instance.GetLocale(Token);
			}
			this.UpdateText();
		}

		/// <summary>
		/// Refetches right away, unlike the Set*Params methods, because the token itself changed.
		/// </summary>
		public void SetNewToken(string newToken)
		{
			Token = newToken;
			this.cachedTokenValue = Locale.Instance.GetLocale(Token);

			this.UpdateText();
		}

		/// <summary>
		/// Parameters stay set once given, so later locale changes and token switches keep
		/// formatting with the last arguments.
		/// </summary>
		void UpdateText()
		{
			if (this.cachedText == null)
			{
				this.cachedText = gameObject.GetComponent<Text>();
				if (this.cachedText == null)
				{
					Debug.LogError("Cannot find Text component on object " + gameObject.name);
				}
			}

			if (parameters != null)
			{
				string format = MacrosProcessor.Instance.PreprocessString(this.cachedTokenValue, parameters);
				this.cachedText.text = string.Format(format, parameters);
			}
			else
			{
				cachedText.text = cachedTokenValue;
			}

		}

		public Text CachedText
		{
			get
			{
				if (this.cachedText == null)
				{
					this.cachedText = gameObject.GetComponent<Text>();
				}
				return cachedText;
			}
		}
	}

}
