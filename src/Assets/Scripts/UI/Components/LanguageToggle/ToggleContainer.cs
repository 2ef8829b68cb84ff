/*
 * Keeps a group of language toggles in step with the current language and reports which language
 * the user picked. InitToggle sets the toggles from a language code. OnChangeToggleValue raises
 * OnChangeLanguage with the language of each toggle that is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Components.LanguageToggle
{
    public class ToggleContainer : MonoBehaviour
    {
        [SerializeField]
        private List<LanguageToggle> toggles;

        public event Action<string> OnChangeLanguage;

        /// <summary>
        /// First clears every toggle, then turns on each toggle whose Language matches. If two
        /// toggles share a language, both end up on. If none matches, all stay off.
        /// </summary>
        public void InitToggle(string language)
        {
            for (int i = 0; i < toggles.Count; i++)
            {
                toggles[i].IsOn = false;
            }

            for (int i = 0; i < toggles.Count; i++)
            {
                if (toggles[i].Language == language && !toggles[i].IsOn)
                {
                    toggles[i].IsOn = true;
                }
            }
        }

        /// <summary>
        /// Raises the event once for every toggle that is on, so zero or several notifications are
        /// possible.
        /// </summary>
        public void OnChangeToggleValue()
        {
            for (int i = 0; i < toggles.Count; i++)
            {
                if (toggles[i].IsOn)
                {
                    OnChangeLanguage.SafeInvoke(toggles[i].Language);
                }
            }
        }
	}
}
