/*
 * Copies visual settings from template Text and Outline components kept in targetCopies onto
 * another GameObject, adding either component there when it is missing.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.UI.Components
{
    class UIDesignPatternContainer : MonoBehaviour
    {
        [SerializeField]
        public string patternName;

        /// <summary>
        /// Template components; ApplyTo ignores entries that are neither Text nor Outline.
        /// </summary>
        [SerializeField]
        private List<MonoBehaviour> targetCopies;

        public void ApplyTo(GameObject targetGO)
        {
            foreach (MonoBehaviour item in targetCopies)
            {
                if (item is Text)
                {
                    ApplyTo(item as Text, targetGO);
                }
                if (item is Outline)
                {
                    ApplyTo(item as Outline, targetGO);
                }
            }
        }

        private void ApplyTo(Outline outline, GameObject targetGO)
        {
            Outline outlineScript = GetOrAddComponent<Outline>(targetGO);
            // Only the effect color and distance are copied from the outline template.
            outlineScript.effectColor = new Color(outline.effectColor.r, outline.effectColor.g, outline.effectColor.b, outline.effectColor.a);
            outlineScript.effectDistance = new Vector2(outline.effectDistance.x, outline.effectDistance.y);
        }

        private void ApplyTo(Text text, GameObject targetGO)
        {
            // Only font size, color and font are copied; the target's text content is left as it
            // is.
            Text textScript = GetOrAddComponent<Text>(targetGO);
            textScript.fontSize = text.fontSize;
            textScript.color = text.color;
            textScript.font = text.font;
        }

        /// <summary>
        /// Reuses the target's existing component of type T, or adds one if none is found.
        /// </summary>
        private static T GetOrAddComponent<T>(GameObject targetGO) where T : MonoBehaviour
        {
            T comp = targetGO.GetComponent<T>();
            if (comp == null)
            {
                comp = targetGO.AddComponent<T>();
            }
            return comp;
        }
    }
}
