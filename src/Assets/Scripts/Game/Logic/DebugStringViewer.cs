/*
 * Collects keyed text lines and shows them together in one UI Text. AddString stores or replaces a
 * line by key and marks the view dirty. LateUpdate then rebuilds the label at most once per frame,
 * only after a change, with lines in the order their keys were first added. The static instance
 * points at the component that woke most recently, and is cleared only when that same component is
 * destroyed.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Logic
{
    public class DebugStringViewer : MonoBehaviour
    {
        #region Fields

        public static DebugStringViewer instance;

        [SerializeField] private Text label;

        private readonly Dictionary<string, string> lines = new Dictionary<string, string>();
        private readonly List<string> order = new List<string>();
        private bool isDirty;

        #endregion

        #region Unity

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private void LateUpdate()
        {
            if (!isDirty || label == null)
            {
                return;
            }

            StringBuilder text = new StringBuilder();
            for (int i = 0; i < order.Count; i++)
            {
                text.AppendLine(lines[order[i]]);
            }
            label.text = text.ToString();
            isDirty = false;
        }

        #endregion

        #region Public

        public void AddString(string key, string text)
        {
            // A replaced key keeps its first position, and only new keys are appended to the
            // order.
            if (!lines.ContainsKey(key))
            {
                order.Add(key);
            }
            lines[key] = text;
            isDirty = true;
        }

        #endregion
    }
}
