// Stand-in for UnityEngine.UI's masks, mesh effects and ScrollRect (Mask, RectMask2D, Shadow, Outline,
// ScrollRect), written for this project: plain components holding their settings; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Mask : UIBehaviour
	{
	}

	public class RectMask2D : UIBehaviour
	{
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);

		public Color effectColor
		{
			get { return m_EffectColor; }
			set { m_EffectColor = value; }
		}

		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set { m_EffectDistance = value; }
		}
	}

	public class Outline : Shadow
	{
	}

	public class ScrollRect : UIBehaviour
	{
	}
}
