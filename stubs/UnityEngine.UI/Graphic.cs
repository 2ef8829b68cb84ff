// Stand-in for UnityEngine.UI's graphics (Graphic, MaskableGraphic, Image, Text), written for this project:
// plain components holding their state (colour, material, sprite, fill, text). Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		private Color m_Color = Color.white;

		[SerializeField]
		private Material m_Material;

		[SerializeField]
		private bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual Material material
		{
			get
			{
				// When no material is set, this stub makes and stores a new UI/Default material
				// for each graphic, whereas Unity returns the shared default canvas material and
				// leaves the field empty.
				if (m_Material == null)
				{
					// the UI default material, one per graphic here
					m_Material = new Material(Shader.Find("UI/Default"));
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField]
		private Sprite m_Sprite;

		[SerializeField]
		private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		public virtual void SetNativeSize()
		{
			if (m_Sprite == null)
			{
				return;
			}
			var rectTransform = transform as RectTransform;
			if (rectTransform != null)
			{
				rectTransform.anchorMax = rectTransform.anchorMin;
				rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
			}
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField]
		private Font m_Font;

		[SerializeField]
		private int m_FontSize = 14;

		[SerializeField]
		private string m_Text = string.Empty;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}
	}
}
