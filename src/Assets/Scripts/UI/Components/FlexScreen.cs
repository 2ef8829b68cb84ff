/*
 * Full-screen overlay that fades in and out over 0.2 seconds. It is reached through a static
 * Instance. The first object to wake registers itself, goes fully transparent, moves to its
 * parent's origin and deactivates until Show is called.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    [RequireComponent(typeof(CanvasGroup))]
    public class FlexScreen : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup group;

        private static FlexScreen instance;

        void Awake()
        {
            // Later copies leave the registered instance in place and skip the setup, so they stay
            // as they were in the scene.
            if (instance != null)
            {
                return;
            }
            instance = this;
            group.alpha = 0;
            gameObject.transform.localPosition = new Vector3(0,0,0);
            gameObject.SetActive(false);
        }


        /// <summary>
        /// The object is activated before fading so the tween is visible. onComplete runs only
        /// after the fade reaches full opacity.
        /// </summary>
        public virtual void Show(Action onComplete = null)
        {
            gameObject.SetActive(true);
            group.DOFade(1, 0.2f).OnComplete(() => 
            {
                onComplete.SafeInvoke();
            });
        }

        /// <summary>
        /// Deactivation waits for the fade to finish, so the overlay keeps covering the screen
        /// while it fades.
        /// </summary>
        public virtual void Hide()
        {
            group.DOFade(0, 0.2f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

        public static FlexScreen Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
