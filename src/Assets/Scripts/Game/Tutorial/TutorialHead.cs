/*
 * Shows a tutorial speech head only for steps addressed to its own HeadPosition and hides it
 * otherwise. For a matching step it fills the localized text, the continue hint, a block image
 * shown only when the controller has no mask area, and a skip button when the step config allows
 * skipping. Clicks on it and on the skip button are forwarded to the tutorial controller.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial
{
    class TutorialHead : MonoBehaviour
    {
        [SerializeField]
        UILocale headText;

        public RectTransform FingerPos { get { return fingerPos; } }

        [SerializeField]
        GameObject blockImage;

        [SerializeField]
        HeadPosition position;

        [SerializeField]
        GameObject skipButton;

        [SerializeField]
        RectTransform fingerPos;

        [SerializeField]
        GameObject continueText;

        public HeadPosition Position { get { return position; } }

        OneTutorialStep step;

        private void Awake()
        {
            // Subscribes before deactivating itself, so the handler still runs while the object is
            // inactive and can reactivate it.
            GameController.TutorialController.OnNewStep += OnNewStepCallback;
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            GameController.TutorialController.OnNewStep -= OnNewStepCallback;
        }

        void OnNewStepCallback(OneTutorialStep newStep, int sequenceID)
        {
            step = newStep;
            if (step == null)
            {
                gameObject.SetActive(false);
                return;
            }

            if (step.headPosition != position)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(step.headPosition != HeadPosition.NONE);

            continueText.SetActive(step.needHeadContinueText);
            
            FillHeadData();
        }

        void FillHeadData()
        {
            if (step.headPosition != HeadPosition.NONE)
            {
                headText.SetNewToken(step.headText);
            }

            blockImage.SetActive(GameController.TutorialController.maskArea == null);
            skipButton.SetActive(GameController.TutorialController.stepConfig.canSkip);
        }

        private void Update()
        {
            // Fills the data once more on the first frame after a step is received, then clears
            // step so later frames do nothing.
            if (step != null)
            {
                FillHeadData();
                step = null;
            }
        }

        public void OnClick()
        {
            GameController.TutorialController.OnHeadClick();
        }

        public void OnSkipClick()
        {
            GameController.TutorialController.Skip();
        }
    }
}
