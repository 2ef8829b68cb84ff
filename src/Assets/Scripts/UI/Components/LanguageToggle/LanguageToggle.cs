/*
 * Pairs a UI Toggle with a language string set in the inspector. It exposes the language read-only
 * and the toggle's on state read-write.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.LanguageToggle
{
    public class LanguageToggle : MonoBehaviour
    {
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private string language;

        public string Language
        {
            get { return language; }
        }

        public bool IsOn
        {
            get { return toggle.isOn; }
            set { toggle.isOn = value; }
        }
    }
}
