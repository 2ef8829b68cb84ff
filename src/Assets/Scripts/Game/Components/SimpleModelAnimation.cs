/*
 * Drives one float parameter of an Animator in three ways. PlayRandomAnimation sets it to a random
 * value from 0 to 1 every delayTime seconds. PlayAnimation sets it to 1, either at once or after a
 * random wait of 2 to 6 seconds. StopAnimation sets it to -1 and clears every mode. Update
 * advances the random mode and the delayed mode.
 */
using UnityEngine;
namespace Assets.Scripts.Game.Components
{
    public class SimpleModelAnimation : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private string paramName = "anim";
        
		private float currentTime = 0;

        private bool isPlaying;

        private float delayTime = 0;

        private float delayMin = 2;
        private float delayMax = 6;

        private bool isPlayingOne;

        private bool isStartDelay;

        private float delayStartTime;

        private float currentStartTime;

        private bool isStartDelayAnimation;

        /// <summary>
        /// Only sets flags. Values start changing in Update once the accumulated time passes
        /// delayTime, so delayTime 3 gives a new value about every 3 s.
        /// </summary>
        public void PlayRandomAnimation(float delayTime)
        {
            isPlaying = true;
            this.delayTime = delayTime;
        }

        public void PlayAnimation(bool startDelay = false)
        {
            isStartDelay = startDelay;
            if (isStartDelay)
            {
                isPlayingOne = true;
                currentStartTime = 0;
                // The float version of Random.Range includes both ends, so the wait lasts from 2
                // to 6 seconds.
                delayStartTime = Random.Range(delayMin, delayMax);
            }
            else
            {
                isPlayingOne = true;
                _animator.SetFloat(paramName, 1);
            }
        }

        private void Update()
        {
            // Random mode is checked first, so while it runs, a pending delayed start does not
            // count down.
            if (isPlaying)
            {
                currentTime += Time.deltaTime;
                if (currentTime > delayTime)
                {
                    currentTime = 0;
                    _animator.SetFloat(paramName, Random.Range(0.0f, 1.0f));
                }
            }
            else if(isStartDelay)
            {
                currentStartTime += Time.deltaTime;
                if (currentStartTime > delayStartTime)
                {
                    isStartDelay = false;
                    isPlayingOne = true;
                    _animator.SetFloat(paramName, 1);
                }
            }
        }

        public void StopAnimation()
        {
            isPlaying = false;
            isPlayingOne = false;
            isStartDelay = false;
            isStartDelayAnimation = false;
            _animator.SetFloat(paramName, -1);
        }

        /// <summary>
        /// True from a PlayAnimation call, including during its wait, until StopAnimation.
        /// </summary>
        public bool IsPlayingOne
        {
            get
            {
                return isPlayingOne;
            }
        }

        private void OnDestroy()
        {
             isPlaying = false;
             isPlayingOne = false;
             isStartDelay = false;
             isStartDelayAnimation = false;
         }

    }
}
