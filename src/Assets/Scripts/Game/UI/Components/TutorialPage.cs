/*
 * Draws the tutorial's dimming mask with a hole and forwards clicks inside the hole to the
 * highlighted element. On each step event it hides the mask or, when the controller has a mask
 * area, passes the area's corners, the screen size, the hole type and a pulse flag to the test
 * image's material, then keeps redrawing in FixedUpdate. TEST_CLICK and TEST_CLICK_UP read the
 * controller's current step config: a press reaches an EventTrigger on the hole element, and a
 * release either reports a scene collider hit, reports a plain hole click, or drives the hole's
 * target element.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UI.Components;
using Assets.Scripts.UI.Components;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Components
{
public class TutorialPage : MonoBehaviour
{
    [SerializeField]
    RectTransform BlackLeft;
    [SerializeField]
    RectTransform BlackRight;

    [SerializeField]
    RectTransform BlackTop;
    [SerializeField]
    RectTransform BlackBottom;

    [SerializeField]
    RectTransform WhiteRect;

    public enum BoundsState
    {
        scaleUp,
        scaleDown
    }

    private MaskedArea maskArea;
    private Image raycastArea;

    [SerializeField]
    private bool interactableArea;

    [SerializeField]
    Image test;

    [SerializeField]
    Image blockImage;

    BoundsState state;

    /// <summary>
    /// Reused for every UI raycast and cleared first, so no new list is made per click.
    /// </summary>
    List<RaycastResult> raycastResults = new List<RaycastResult>(10);

    #region unity methods
    void Awake()
    {
        EnableMask(false);
        // WhiteRect's Image is the area that blocks clicks when the hole is not interactable.
        raycastArea = WhiteRect.gameObject.GetComponent<Image>();

        GameController.TutorialController.OnNewStep += OnNewStepCallback;
    }

    void OnDestroy()
    {
        GameController.TutorialController.OnNewStep -= OnNewStepCallback;
    }



    void OnNewStepCallback(OneTutorialStep step, int sequenceID)
    {
        if (step == null)
        {
            EnableMask(false);
            return;
        }

        // The mask area comes from the controller, not from the step.
        if (GameController.TutorialController.maskArea != null)
        {
            Init(GameController.TutorialController.maskArea);

            // The hole type enum is sent to the shader as its integer value in a float.
            float type = (int)step.holeType;
            
            test.material.SetFloat("_type", type);
            test.material.SetFloat("_needPulse", step.needPulse ? 1 : 0);

            Draw();

            // Steps with custom input let clicks pass through the block image.
            blockImage.raycastTarget = !step.needCustomInput;
        }
        else
        {
            EnableMask(false);
        }
    }


    public void Init(MaskedArea area)
    {
        maskArea = area;
        interactableArea = area.interactableArea;

        SetInteractable();
        EnableMask(true);
    }

    void SetInteractable()
    {
        // An interactable area stops catching raycasts, so clicks reach the elements under the
        // hole.
        raycastArea.raycastTarget = !interactableArea;
    }

    void FixedUpdate()
    {
        // Redraws each physics step while shown, so screen size changes reach the shader; maskArea
        // stays set after hiding, hence the active check.
        if (maskArea != null)
        {
            if (test.gameObject.activeSelf)
            {
                Draw();
            }
        }
    }

    /// <summary>
    /// Requires maskArea to have been set by Init.
    /// </summary>
    public void Draw()
    {
        test.material.SetFloat("x1", maskArea.x1);
        test.material.SetFloat("y1", maskArea.y1);
        test.material.SetFloat("x2", maskArea.x2);
        test.material.SetFloat("y2", maskArea.y2);

        test.material.SetInt("_ScreenWidth", Screen.width);
        test.material.SetInt("_ScreenHeight", Screen.height);
    }

    public void EnableMask(bool enable)
    {
        test.gameObject.SetActive(enable);
    }

    public void TEST_CLICK()
    {
        // Exits when the step uses custom input, names no hole, or needs no black hole.
        if (GameController.TutorialController.stepConfig.needCustomInput)
            return;

        if (string.IsNullOrEmpty(GameController.TutorialController.stepConfig.blackHoleIdentifier))
            return;


        if (!GameController.TutorialController.stepConfig.needBlackHole)
            return;


        raycastResults.Clear();
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = Input.mousePosition;

        EventSystem.current.RaycastAll(pointerEventData, raycastResults);

        // The first hit that is the hole element and has an EventTrigger receives the press;
        // matching hits without one are skipped.
        foreach (var rayres in raycastResults)
        {
            var holeIdentifier = GameController.TutorialController.stepConfig.blackHoleIdentifier;
            var el = GameController.TutorialController.uiElements[holeIdentifier];

            if (el.gameObject != rayres.gameObject)
                continue;

            var tr = el.gameObject.GetComponent<EventTrigger>();

            if (tr != null)
            {
                tr.OnPointerDown(pointerEventData);
                return;
            }
        }
    }

    public void TEST_CLICK_UP()
    {
        if (GameController.TutorialController.stepConfig.needCustomInput)
            return;


        // Scene-element steps raycast through the main camera; the first hit on the hole's target
        // collider is reported and a scene click is simulated on its simulate collider. The method
        // returns here even when nothing matched.
        if (GameController.TutorialController.stepConfig.checker == TutorCheckType.ClickBlackHoleSceneElem)
        {
            var hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));

            foreach (var hit in hits)
            {
                var holeIdentifier = GameController.TutorialController.stepConfig.blackHoleIdentifier;
                var el = GameController.TutorialController.sceneElements[holeIdentifier];

                if (el.targetCollider != hit.collider)
                    continue;

                GameController.TutorialController.OnBlackHoleSceneClick();
                GameController.InputController.TutorialSceneClickSimulate(el.simulateCollider);

                return;
            }
            return;
        }

        // Plain hole clicks are reported without checking where the pointer is.
        if (GameController.TutorialController.stepConfig.checker == TutorCheckType.ClickBlackHole)
        {
            GameController.TutorialController.OnBlackHoleClick();
            return;
        }


        raycastResults.Clear();
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = Input.mousePosition;

        if (string.IsNullOrEmpty(GameController.TutorialController.stepConfig.blackHoleIdentifier))
            return;

        if (!GameController.TutorialController.stepConfig.needBlackHole)
            return;

        // Only UI hits on the hole element's own object drive the target; handlers on
        // TargetGameObject are tried in the order Button, PointerClickListener, Toggle,
        // EventTrigger, IPointerClickHandler, and the first one present is used.
        EventSystem.current.RaycastAll(pointerEventData, raycastResults);

        var holeIdentifier_ = GameController.TutorialController.stepConfig.blackHoleIdentifier;
        var el_ = GameController.TutorialController.uiElements[holeIdentifier_];

        foreach (var rayres in raycastResults)
        {
            if (el_.elem.gameObject != rayres.gameObject)
                continue;

            var bt = el_.TargetGameObject.GetComponent<Button>();
            if (bt != null && bt.onClick != null)
            {
                bt.onClick.Invoke();

                // Only ClickBlackHoleElem steps report and return after the first dispatch; for
                // other checkers the loop keeps scanning the remaining hits.
                if (GameController.TutorialController.stepConfig.checker == TutorCheckType.ClickBlackHoleElem)
                {
                    GameController.TutorialController.OnBlackHoleElemClick();
                    return;
                }

            }
            else
            {
                var cl = el_.TargetGameObject.GetComponent<PointerClickListener>();

                if (cl != null)
                {
                    // The listener gets null event data, so its handler must not rely on it.
                    cl.OnPointerClick(null);

                    if (GameController.TutorialController.stepConfig.checker == TutorCheckType.ClickBlackHoleElem)
                    {
                        GameController.TutorialController.OnBlackHoleElemClick();
                        return;
                    }

                }
                else
                {
                    var toggle = el_.TargetGameObject.GetComponent<Toggle>();
                    if (toggle != null)
                    {
                        // Sets the toggle on rather than flipping it, so a repeated click keeps it
                        // on.
                        toggle.isOn = true;

                        if (GameController.TutorialController.stepConfig.checker == TutorCheckType.ClickBlackHoleElem)
                        {
                            GameController.TutorialController.OnBlackHoleElemClick();
                            return;
                        }
                    }
                    else
                    {
                        var tr = el_.TargetGameObject.GetComponent<EventTrigger>();

                        if (tr != null)
                        {
                            // Prefers a PointerUp entry; without one the trigger gets a click
                            // event instead.
                            var up = tr.triggers.FirstOrDefault(t => t.eventID == EventTriggerType.PointerUp);

                            if (up != null)
                            {
                                tr.OnPointerUp(pointerEventData);
                            }
                            else
                            {
                                tr.OnPointerClick(pointerEventData);
                            }

                            if (GameController.TutorialController.stepConfig.checker == TutorCheckType.ClickBlackHoleElem)
                            {
                                GameController.TutorialController.OnBlackHoleElemClick();
                                return;
                            }
                        }
                        else
                        {
                            var icl = el_.TargetGameObject.GetComponent<IPointerClickHandler>();
                            if (icl != null)
                            {
                                // Also called with null event data.
                                icl.OnPointerClick(null);

                                if (GameController.TutorialController.stepConfig.checker == TutorCheckType.ClickBlackHoleElem)
                                {
                                    GameController.TutorialController.OnBlackHoleElemClick();
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
}
}
