/*
 * Collects the Image components of direct children whenever the object is enabled and fades them
 * out one per stage, starting from the last child and moving backwards. ApplyStage advances a
 * single stage, while ApplyAllStages runs the remaining stages through a coroutine at half the
 * fade time each. Both share currentStage, which OnEnable resets to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Scratch
{
    public partial class ScratchAnimationController : MonoBehaviour
    {
        public event Action OnCompleteStages;
        List<Image> scratchImages;
        int currentStage;
        [SerializeField, Range(0, 2), Tooltip("Время анимации пропадания картинки")] float hideTime = 0.5f;        
        [Tooltip("количество стадий")] [SerializeField] int countStages = 3;

        void OnEnable()
        {
            currentStage = 0;
            scratchImages = new List<Image>();
            foreach (Transform child in transform)
            {
                var image = child.GetComponent<Image>();
                if(image!=null)
                scratchImages.Add(image);
            }
        }

        public void ApplyStage()
        {
            currentStage++;
            // Example with four images: stage 1 fades index 3 and stage 2 fades index 2. The
            // counter still rises even when no image is left to fade.
            if (scratchImages.Count - currentStage > 0)
            {
                var applyImage = scratchImages[scratchImages.Count - currentStage];
                FadeImage(applyImage, hideTime, () =>
                {
                    // This is checked when the fade finishes, so it sees the counter value at that
                    // moment.
                    if (currentStage == countStages)
                        OnCompleteStages.SafeInvoke();
                });                
            }
        }
        public void ApplyAllStages()
        {
            // If all stages are already applied, the event is raised at once and no coroutine
            // starts.
            if (currentStage >= countStages)
            {
                OnCompleteStages.SafeInvoke();
                return;
            }
            StartCoroutine(AllStages());
        }

        IEnumerator AllStages()
        {
            while (currentStage < countStages)
            {
                currentStage++;
                var applyImage = scratchImages[scratchImages.Count - currentStage];
                FadeImage(applyImage, hideTime / 2, () =>
                {
                    if (currentStage == countStages)
                        OnCompleteStages.SafeInvoke();
                });
                // Stages are spaced by the same half duration used for each fade.
                yield return new WaitForSeconds(hideTime / 2);
            }
        }
        public bool CanApplyAction()
        {
            return currentStage != countStages;
        }
    }
}
