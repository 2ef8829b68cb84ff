// Stand-in for TextMesh Pro's UI text (TMP_Text, TextMeshProUGUI), written for this project: a plain
// component holding its text, built on UnityEngine.UI.MaskableGraphic as the real one is. Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_text = string.Empty;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; }
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
