/*
 * Turns single-finger touch input into game events every frame: taps on tagged world objects,
 * swipes, pointer drags, and separate swipe events while a modal window is open. Update first
 * normalises the touch phase. It then either sends the touch down the UI-swipe path and stops, or
 * runs the world path. The world path records the start position and object on Began, adds up drag
 * on Stationary, and decides between tap and swipe on Ended. Fields such as lastPhase,
 * touchCoords, the start positions, movedDelta and wasLastOnInterface carry state between frames,
 * which links those frames into one gesture. The produce-button and tutorial methods only pass
 * calls on to events.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Game.Logic {
    class InputController : MonoBehaviour {

        public event Action OnProduceDown;
        public event Action OnProduceUp;
        public event Action OnProduceHold;
        public event Action OnPause;
        public event Action<Collider, bool> OnTapOnObject;
        public event Action<Vector3> OnTapVerticalSwipe;
        public event Action<Vector3> OnTapHorizontalSwipe;
        public event Action<Vector2> OnMovePointer;
        public event Action<float> OnVerticalSwipe;
        public event Action<float> OnHorizontalSwipe;
        
        public event Action OnClickUIItems;
        public event Action<float> OnUiVerticalSwipe;
        public event Action<float> OnUIHorizontalSwipe;
        
        public event Action upPointer;

        /// <summary>
        /// Both values are fractions of the screen. CheckGesture and CheckUiGesture multiply
        /// minScrollDistY by Screen.height and minSwipeDistX by Screen.width to get pixel
        /// thresholds.
        /// </summary>
        [SerializeField] private float minScrollDistY; //чувствительность свайпа
        [SerializeField] private float minSwipeDistX; //чувствительность свайпа
        private ForceTouchController forceTouchController;

        bool isScrolling;
        bool isTransition;
        Vector3 startGesturePos;
        Vector3 startUiGesturePos;
        /// <summary>
        /// Tags whose colliders count as tappable. Filled in Awake and read through CheckTags, both
        /// when recording the start object and when confirming a tap.
        /// </summary>
        List<string> etalonTags;
        /// <summary>
        /// Reused buffer for EventSystem.RaycastAll, so each UI hit test clears it instead of
        /// allocating a new list.
        /// </summary>
        private List<RaycastResult> raycastResults = new List<RaycastResult>(10);

        private void Awake() {
            etalonTags = new List<string> {
                Constants.Tags.WORKPLACE,
                Constants.Tags.CHASSIS_CRAFT_PLACE,
                Constants.Tags.BODY_CRAFT_PLACE,
                Constants.Tags.ENGINE_CRAFT_PLACE,
                Constants.Tags.UNIT_WORK_PLACES,
                Constants.Tags.CAR_CRAFT_PLACE,
                Constants.Tags.DECOR_ITEM,
                Constants.Tags.PLAYER,
                Constants.Tags.MANAGER,
                Constants.Tags.CarOnCraftPlace
            };

            // With multitouch off only one touch is reported, which is what GetTouch(0) below
            // relies on.
            Input.multiTouchEnabled = false;
            forceTouchController = GetComponent<ForceTouchController>();

            GameController.ViewPathController.OnTransitionStart += (type => { isTransition = true; });
            GameController.ViewPathController.OnTransitionEnd += (type => { isTransition = false; });
        }

        private bool CheckTags(string tag) {
            return etalonTags.Contains(tag);
        }

        /// <summary>
        /// touchCoords holds the last touch position and keeps it after the finger lifts.
        /// touchDelta is previous position minus current, so a move from (100,200) to (110,200)
        /// gives (-10,0).
        /// </summary>
        UnityEngine.Vector2 touchCoords;
        UnityEngine.Vector2 touchDelta;

        private GameObject startTapGO;
        private bool isStartOnUI;
        private bool isSendUiAction;

        /// <summary>
        /// Starts as Ended, so no Began logic runs before the first touch. It keeps its last value
        /// on frames with no touches.
        /// </summary>
        private TouchPhase lastPhase = TouchPhase.Ended;

        /// <summary>
        /// Clears drag state so the next gesture's swipe-through-UI test starts from zero.
        /// </summary>
        private void OnTouchEnded() {
            isScrolling = false;
            movedDelta = Vector2.zero;
        }

        private void Update() {
            if (WindowManager.Instance == null) {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape)) {
                GameController.BackButtonController.CheckState();
            }
            if (!GameController.instance.IsPause) {
                int touchCount = Input.touchCount;

                if (touchCount > 0) {
                    Touch touch = Input.GetTouch(0);
                    touchDelta = touchCoords - new Vector2(touch.position.x, touch.position.y);
                    touchCoords = touch.position;
                    // Moved is folded into Stationary and Canceled into Ended, so the rest of
                    // Update only handles Began, Stationary and Ended.
                    lastPhase = touch.phase;
                    if (lastPhase == TouchPhase.Moved) {
                        lastPhase = TouchPhase.Stationary;
                    }

                    if (lastPhase == TouchPhase.Canceled) {
                        lastPhase = TouchPhase.Ended;
                    }
                    if (lastPhase == TouchPhase.Ended) {
                        upPointer.SafeInvoke();
                    }

                }

                if (lastPhase == TouchPhase.Began) {
                    OnClickUIItems.SafeInvoke();
                }

                // While a modal window is open only UI swipes are detected, and the early return
                // skips all world taps and drags. Forcing wasLastOnInterface true means a touch
                // still down when the window closes ends without a world tap or swipe.
                if (WindowManager.Instance.IsOpenModalWindow()) {
                    if (lastPhase == TouchPhase.Began) {
                        isSendUiAction = false;
                        startUiGesturePos = touchCoords;
                    }

                    // isSendUiAction stops a recognised swipe from firing again on later frames
                    // where lastPhase is still Ended.
                    if (lastPhase == TouchPhase.Ended && isSendUiAction == false) {
                        isSendUiAction = CheckUiGesture(touchCoords, lastPhase);
                    }

                    wasLastOnInterface = true;
                    return;
                }

                if (touchCount > 0) {

                    if (lastPhase == TouchPhase.Ended) {
                        // Touches that began over UI never produce world taps or swipes, but they
                        // still reset drag state below.
                        if (!isStartOnUI) {
                            bool ckeckGesture = wasLastOnInterface == false && CheckGesture(touchCoords, lastPhase);
                            if (!IsPointerOverUIObject() && !wasLastOnInterface) {
                                // Suppose the pointer moved noticeably (squared accumulated delta
                                // over 10; for example (3,2) gives 13) and the touch ended as a
                                // recognised swipe. Then the tap check is skipped, so a swipe that
                                // starts and ends on the same object is not also a tap.
                                bool checkSwipeThroughUI = isScrolling && movedDelta.sqrMagnitude > 10 && ckeckGesture;
                                RaycastHit ray;
                                // A tap needs the release ray to hit a tagged collider whose
                                // GameObject is the one recorded on Began. It returns early, so
                                // the tap-swipe events below are not raised.
                                if (!checkSwipeThroughUI && Physics.Raycast(Camera.main.ScreenPointToRay(touchCoords), out ray) && CheckTags(ray.collider.tag) && startTapGO == ray.collider.gameObject) {
                                    OnTapOnObject.SafeInvoke(ray.collider, forceTouchController.IsForceTouch);
                                    OnTouchEnded();
                                    return;
                                }
                                // When no directional swipe was recognised, including when
                                // wasLastOnInterface ruled one out, both tap-swipe events get the
                                // release position.
                                if (!ckeckGesture) {
                                    OnTapHorizontalSwipe.SafeInvoke(touchCoords);
                                    OnTapVerticalSwipe.SafeInvoke(touchCoords);
                                }
                            }
                        }
                        OnTouchEnded();
                    }

                    if (lastPhase == TouchPhase.Began) {
                        startGesturePos = touchCoords;
                        // Records whether the touch began over UI. startTapGO is assigned only
                        // when this raycast hits a tagged collider.
                        isStartOnUI = IsPointerOverUIObject();
                        RaycastHit r;
                        if (Physics.Raycast(Camera.main.ScreenPointToRay(touchCoords), out r)) {
                            if (CheckTags(r.collider.tag)) {
                                startTapGO = r.collider.gameObject;
                            }
                        }
                    }

                    if (lastPhase == TouchPhase.Stationary) {
                        if (!IsPointerOverUIObject() && !wasLastOnInterface) {
                            CheckGesture(touchCoords, lastPhase);
                        }

                        // Every Stationary frame, including former Moved frames, marks scrolling
                        // and adds that frame's delta. OnMovePointer gets the raw delta only when
                        // the pointer is not over UI.
                        isScrolling = true;
                        movedDelta += touchDelta;
                        if (!IsPointerOverUIObject()) {
                            OnMovePointer.SafeInvoke((touchDelta));
                        }
                    }

                    // Updated on every frame that has a touch, so the next frame decides using the
                    // current UI hover state.
                    wasLastOnInterface = IsPointerOverUIObject();
                }
            }
        }

        /// <summary>
        /// Raises the tap event for the given collider directly, with no raycast or tag check, and
        /// reports force touch as false.
        /// </summary>
        public void TutorialSceneClickSimulate(Collider targetCollider) {
            OnTapOnObject.SafeInvoke(targetCollider, false);
        }

        public void OnProduceButtonDown() {
            OnProduceDown.SafeInvoke();
        }

        public void OnProduceButtonUp() {
            OnProduceUp.SafeInvoke();
        }

        bool wasLastOnInterface;

        /// <summary>
        /// Hit-tests the UI at touchCoords, and any hit counts as over UI. Any exception, such as
        /// having no current EventSystem, is treated as not over UI.
        /// </summary>
        bool IsPointerOverUIObject() {
            try {
                PointerEventData eventData = new PointerEventData(EventSystem.current);
                eventData.position = touchCoords;
                raycastResults.Clear();
                EventSystem.current.RaycastAll(eventData, raycastResults);
                return raycastResults.Count > 0;
            }
            catch (Exception) {
                return false;
            }
        }

        public void OnProduceButtonHold() {
            OnProduceHold.SafeInvoke();
        }

        /// <summary>
        /// Compares absolute horizontal and vertical travel from startGesturePos with screen-scaled
        /// thresholds, and only on Ended. Example: minSwipeDistX 0.1 on a 1080-wide screen and
        /// minScrollDistY 0.1 on a 1920-high screen. A release from (100,500) to (300,520) gives dx
        /// 200 &gt; 108 and dy 20 &lt; 192, so OnHorizontalSwipe gets +1. Travel over both
        /// thresholds, under both, or exactly equal to one matches neither branch and returns
        /// false.
        /// </summary>
        private bool CheckGesture(Vector2 touchPosition, TouchPhase phase) {
            Vector2 startTouchPosX = new Vector2(touchPosition.x, 0);
            Vector2 startPosX = new Vector2(startGesturePos.x, 0);
            Vector2 deltaX = startTouchPosX - startPosX;
            float dx = deltaX.magnitude;

            Vector2 startTouchPosY = new Vector2(0, touchPosition.y);
            Vector2 startPosY = new Vector2(0, startGesturePos.y);
            Vector2 deltaY = startTouchPosY - startPosY;
            float dy = deltaY.magnitude;


            if (phase == TouchPhase.Ended && dx > minSwipeDistX * Screen.width && dy < minScrollDistY * Screen.height) {
                var signX = Mathf.Sign(touchPosition.x - startGesturePos.x);
                OnHorizontalSwipe.SafeInvoke(signX);
                return true;
            }
            if (phase == TouchPhase.Ended && dx < minSwipeDistX * Screen.width && dy > minScrollDistY * Screen.height) {
                float sigY = Mathf.Sign(touchPosition.y - startGesturePos.y);
                OnVerticalSwipe.SafeInvoke(sigY);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same test as CheckGesture, but measured from startUiGesturePos and raising the UI swipe
        /// events. Called only while a modal window is open.
        /// </summary>
        private bool CheckUiGesture(Vector2 touchPosition, TouchPhase phase) {
            Vector2 startTouchPosX = new Vector2(touchPosition.x, 0);
            Vector2 startPosX = new Vector2(startUiGesturePos.x, 0);
            Vector2 deltaX = startTouchPosX - startPosX;
            float dx = deltaX.magnitude;

            Vector2 startTouchPosY = new Vector2(0, touchPosition.y);
            Vector2 startPosY = new Vector2(0, startUiGesturePos.y);
            Vector2 deltaY = startTouchPosY - startPosY;
            float dy = deltaY.magnitude;


            if (phase == TouchPhase.Ended && dx > minSwipeDistX * Screen.width && dy < minScrollDistY * Screen.height) {
                float signX = Mathf.Sign(touchPosition.x - startUiGesturePos.x);
                OnUIHorizontalSwipe.SafeInvoke(signX);
                return true;
            }
            if (phase == TouchPhase.Ended && dx < minSwipeDistX * Screen.width && dy > minScrollDistY * Screen.height) {
                float sigY = Mathf.Sign(touchPosition.y - startUiGesturePos.y);
                OnUiVerticalSwipe.SafeInvoke(sigY);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sum of touchDelta over Stationary frames since the last OnTouchEnded. Because touchDelta
        /// is previous minus current, it points opposite to the finger's travel.
        /// </summary>
        Vector2 movedDelta;
    }
}
