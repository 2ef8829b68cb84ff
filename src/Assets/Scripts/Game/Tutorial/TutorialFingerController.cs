/*
 * Shows a pointing finger for each tutorial step. On the controller's step event it stores the
 * step and hides the finger. Then, by the step's finger type, it places the finger over a named
 * hole element, a named custom element or the matching head's anchor. After placing it, the
 * animator's bool parameters are set so only the one named by the step is on. A null step leaves
 * the finger hidden.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Tutorial
{
    class TutorialFingerController : MonoBehaviour
    {
        [SerializeField]
        GameObject finger;

        [SerializeField]
        List<TutorialHead> heads;

        [SerializeField]
        Animator fingerAnimator;

        const string fingerDisableTrigger = "Disabled";

        OneTutorialStep currentStep;

        TutorialConfig config;

        private void Awake()
        {
            config = GameController.ConfigManager.TutorialConfig;
            GameController.TutorialController.OnNewStep += OnNewStepCallback;

            // Starts with the finger hidden until the first step arrives.
            UpdatePointState(null);
        }

        private void OnDestroy()
        {
            GameController.TutorialController.OnNewStep -= OnNewStepCallback;
        }

        void OnNewStepCallback(OneTutorialStep step, int sequenceID)
        {
            // currentStep must be set before UpdatePointState, because SetAnims reads its
            // animation trigger.
            currentStep = step;
            UpdatePointState(step);
        }

        void UpdatePointState(OneTutorialStep step)
        {
            // Every call first hides the finger, so a step whose type matches no branch, or whose
            // element is not found, leaves it hidden.
            fingerAnimator.SetTrigger(fingerDisableTrigger);
            fingerAnimator.ResetTrigger(fingerDisableTrigger);
            finger.SetActive(false);

            if (step == null)
                return;


            if (step.fingerType == TutorialFingerType.NONE)
            {
                finger.SetActive(false);
            }


            if (step.fingerType == TutorialFingerType.HOLE_IDENTIFIER_MIDDLE)
            {
                var holeIdentifier = GameController.TutorialController.stepConfig.blackHoleIdentifier;
                // Empty or unregistered identifiers leave the finger hidden.
                if (!string.IsNullOrEmpty(holeIdentifier))
                {
                    if (GameController.TutorialController.uiElements.ContainsKey(holeIdentifier))
                    {
                        var elem = GameController.TutorialController.uiElements[holeIdentifier].elem;
                        ActivateFinger(elem.GetComponent<RectTransform>());
                    }
                }
            }


            if (step.fingerType == TutorialFingerType.CUSTOM_ELEMENT)
            {
                var identifier = GameController.TutorialController.stepConfig.fingerCustomElement;
                if (!string.IsNullOrEmpty(identifier))
                {
                    if (GameController.TutorialController.uiElements.ContainsKey(identifier))
                    {
                        var customElement = GameController.TutorialController.uiElements[identifier].elem;

                        ActivateFinger(customElement);
                    }
                }
            }




            if (step.fingerType == TutorialFingerType.HEAD_AUTOPOS)
            {
                RectTransform need = null;

                // No break: if several heads share the position, the last one in the list is used.
                foreach (var head in heads)
                {
                    if (head.Position == step.headPosition)
                    {
                        need = head.FingerPos;
                    }
                }

                if (need != null)
                {
                    ActivateFinger(need);
                }
            }
        }


        void ActivateFinger(RectTransform element)
        {
            finger.SetActive(true);
            SetFingerPosition(element);

            SetAnims();
        }

        void SetAnims()
        {
            // Only bool parameters are touched; each is set true exactly when its name equals the
            // step's fingerAnimTrigger, so an unmatched name turns all of them off.
            for (int i = 0; i < fingerAnimator.parameterCount; i++)
            {
                var params_ = fingerAnimator.GetParameter(i);

                if (params_.type == AnimatorControllerParameterType.Bool)
                {
                    var name = params_.name;

                    fingerAnimator.SetBool(name, name == currentStep.fingerAnimTrigger);
                }
            }
        }

        void SetFingerPosition(RectTransform button)
        {
            // Finds the element's centre in world space: size times lossyScale, minus the pivot
            // offset to reach the lower-left corner, plus half the size. E.g. position (100,50),
            // size (200,80), scale 1 and pivot (0,0) give corner (100,50) and centre (200,90);
            // with pivot (0.5,0.5) the centre equals the position. The result is written to the
            // finger's anchoredPosition.
            var scaled = Vector3.Scale(button.rect.size, button.lossyScale);
            float posX = button.position.x - scaled.x * button.pivot.x;
            float posY = button.position.y - scaled.y * button.pivot.y;

            finger.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX + (scaled.x / 2), posY + (scaled.y / 2));
        }




    }
}
