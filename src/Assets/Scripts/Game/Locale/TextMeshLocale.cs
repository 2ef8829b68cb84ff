/*
 * Keeps the TextMeshProUGUI label on this GameObject showing the localized string for a token,
 * optionally formatted with parameters. It subscribes to Locale's change event in Awake and
 * unsubscribes in OnDestroy. Locale and token changes re-fetch the string, while SetParams reuses
 * the cached one.
 */
using UnityEngine;
using TMPro;

namespace Assets.Scripts.Game.Locale
{
	public class TextMeshLocale : MonoBehaviour
	{

		/// <summary>
		/// Until SetParams sets this, the token text is shown as is and not passed to
		/// string.Format.
		/// </summary>
		object[] parameters;
		
		[SerializeField]
		private string Token = "DEBUG_JUST_TEXT";
		
		string cachedTokenValue;
		TextMeshProUGUI cachedText;
	
		void Awake ()
		{
			Locale.Instance.OnChangeLocale += OnChangeLocale;
			cachedText = this.gameObject.GetComponent<TextMeshProUGUI>();
		}
		
		void OnChangeLocale ()
		{
			cachedTokenValue = Locale.Instance.GetLocale (Token);
			UpdateText ();
		}
		
		void UpdateText ()
		{
			// If no label component is found, the update is skipped and an error is logged.
			if (cachedText == null) {
				cachedText = this.gameObject.GetComponent<TextMeshProUGUI>();
				if (cachedText == null) {
					Debug.LogError ("Cannot find Text component on object " + gameObject.name);
					return;
				}
			}
			if (parameters != null) {
				cachedText.text = string.Format (cachedTokenValue, parameters);
			} else {
				cachedText.text = cachedTokenValue;
			}
		}
		
		void OnDestroy ()
		{
			Locale.Instance.OnChangeLocale -= OnChangeLocale;
		}
		
		public virtual void SetParams (params object[] param)
		{
			parameters = param;
			
			// Fetches the string only on first use.
			if (cachedTokenValue == null) {
				cachedTokenValue = Locale.Instance.GetLocale (Token);
			}
			UpdateText ();
		}
		
		public void SetNewToken (string newToken)
		{
			Token = newToken;
			cachedTokenValue = Locale.Instance.GetLocale (Token);
			UpdateText ();
		}
	}
}
