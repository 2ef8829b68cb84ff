/*
 * Scales a UI element down while it is pressed and back to full size on release, using DOTween.
 * Each press or release first kills any running tween on the RectTransform, so a quick tap
 * reverses the shrink from the current scale instead of two tweens competing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Components
{
    public class AnimButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private RectTransform rectTransform;

        /// <summary>
        /// Applies to x and y only; z always stays 1.
        /// </summary>
        [SerializeField] private float ToDownScale = 0.95f;
        [SerializeField] private float animTime = 0.2f;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        private void PlayButtonDownAnimation()
        {
            rectTransform.DOKill();
            rectTransform.DOScale(new Vector3(ToDownScale, ToDownScale, 1), animTime);
        }

        private void PlayButtonUpAnimation()
        {
            rectTransform.DOKill();
            rectTransform.DOScale(new Vector3(1, 1, 1), animTime);
        }

        #region Interface implementations

        public void OnPointerDown(PointerEventData eventData)
        {
            PlayButtonDownAnimation();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            PlayButtonUpAnimation();
        }

        #endregion
    }
}
