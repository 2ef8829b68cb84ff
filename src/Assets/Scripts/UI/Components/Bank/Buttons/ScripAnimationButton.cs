/*
 * Gives a UI element press feedback with DOTween. Pressing scales the RectTransform down to
 * toScale over time seconds, and releasing or moving the pointer off scales it back to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Components.Bank.Buttons
{
	public class ScripAnimationButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		private void Awake()
		{
			this.rect = base.GetComponent<RectTransform>();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// Exit also restores the scale, so the element does not stay shrunk when the pointer
			// leaves before it is released.
			this.rect.DOScaleX(1f, this.time);
			this.rect.DOScaleY(1f, this.time);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			this.rect.DOScaleX(1f, this.time);
			this.rect.DOScaleY(1f, this.time);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			this.rect.DOScaleX(this.toScale, this.time);
			this.rect.DOScaleY(this.toScale, this.time);
		}

		private RectTransform rect;

		[Range(0f, 1f)]
		[SerializeField]
		private float time = 0.2f;

		[Range(0f, 1f)]
		[SerializeField]
		private float toScale = 0.9f;
	}
}
