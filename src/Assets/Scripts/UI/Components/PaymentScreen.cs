/*
 * Fades a payment overlay in and out through a static Instance. The first instance to run Awake
 * registers itself, starts transparent, moves to its parent's origin and is deactivated. Any later
 * instance returns early and keeps its own state.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class PaymentScreen : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup group;

        private static PaymentScreen instance;

        private void Awake()
        {
            if (instance != null)
                return;

            instance = this;

            group.alpha = 0;

            gameObject.transform.localPosition = new Vector3(0, 0, 0);

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Activates the object first so the 0.2 second DOTween fade to full opacity is visible.
        /// onComplete runs only after the fade finishes.
        /// </summary>
        public virtual void Show(Action onComplete = null)
        {
            gameObject.SetActive(true);
            group.DOFade(1, 0.2f)
                .OnComplete(() =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
        }

        /// <summary>
        /// Deactivates only after the 0.2 second fade to transparent completes.
        /// </summary>
        public virtual void Hide()
        {
            group.DOFade(0, 0.2f).
                OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
        }

        public static PaymentScreen Instance
        {
            get { return instance; }
        }
    }
}
