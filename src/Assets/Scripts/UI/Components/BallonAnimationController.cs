/*
 * Exposes one Play method that starts the assigned legacy Animation component.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class BallonAnimationController : MonoBehaviour
    {
        [SerializeField] private Animation showAnimation;

        public void Play()
        {
            showAnimation.Play();
        }
    }
}
