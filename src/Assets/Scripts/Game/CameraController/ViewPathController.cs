/*
 * Moves the main camera between registered view points and per-level unit points, blending
 * position and rotation in Update over a transition time. Init runs once, after the UI scene
 * loads: it places the camera on ToPlayer, builds the time tables from config and jumps to the
 * tutorial start view. Swipe and StartMovement choose a target, Move records the starting pose,
 * and Update advances it and raises OnTransitionEnd. Leaving ToUnit from a level above 0 takes two
 * legs, first back to level 0 and then to the destination. LerpToTransform runs a separate blend
 * that takes priority in Update.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using System;

namespace Assets.Scripts.Game.CameraController
{
    public class ViewPathController : MonoBehaviour
    {
        public event Action<ViewPathType> OnTransitionStart;
        public event Action<ViewPathType> OnTransitionEnd;
        public event Action<ViewPathType, ViewPathType> OnCustomTransitionStart;
        /// <summary>
        /// When this event has any subscriber, Swipe hands it the input and does not move the
        /// camera.
        /// </summary>
        public event Action<bool> OnSwipe;
        public event Action<int> OnUnitSwipe;
        public  event Action OnLerpEnd;

        private GameObject CameraObject;

        [SerializeField] private List<ViewPathType> orderedPathTypes;
        [SerializeField] public ViewPathType defaultView;

        /// <summary>
        /// Elapsed time of the current Move leg, compared against transitionTime.
        /// </summary>
        private float currentTime;
        /// <summary>
        /// Index into levelPoints, where 0 is the default unit view; MoveToUnitLevel changes it
        /// when a move starts, not when it ends.
        /// </summary>
        public int currentUnitLevelView = 0;
        private ViewPathType currentPoint;
        private ViewPathType toPoint;
        private bool isMoving = false;
        public bool IsMoving
        {
            get { return isMoving; }
        }
        private Transform currentTo;
        /// <summary>
        /// Set while leaving ToUnit from a level above 0, so that Update chains a second leg to
        /// toPoint.
        /// </summary>
        private bool isScrollingToDefaultView;
        private float transitionTime;
        private Vector3 currentFromVector3;
        private Quaternion currentFromRotation;

        /// <summary>
        /// Marks a level-to-level move, so that its end does not raise OnTransitionEnd.
        /// </summary>
        private bool isUnitMovement = false;

        private Dictionary<int, GameObject> levelPoints = new Dictionary<int, GameObject>();
        private Dictionary<ViewPathType, ViewPath> viewPoints = new Dictionary<ViewPathType, ViewPath>() ;

        /// <summary>
        /// Keyed by the number of steps between entries of orderedPathTypes, starting at 1;
        /// cameraUnitTimes also has key 0.
        /// </summary>
        public Dictionary<int, float> cameraTimes;
        public Dictionary<int, float> cameraUnitTimes;

        /// <summary>
        /// Any transition to or from one of these types takes zero time.
        /// </summary>
        public List<ViewPathType> immideatlyMovements = new List<ViewPathType>();
        private Transform currentTransform;
        private Transform targetTransform;
        private float manualLerpTime;
        private float currentLerpTime;
        private bool needManualLerp;

        void Start()
        {
            immideatlyMovements.Add(ViewPathType.ToCustomizePlace);
            immideatlyMovements.Add(ViewPathType.CollectionPlace);
            // Setup waits until the UI scene is loaded, because Init needs Camera.main and the
            // config.
            GameController.instance.OnUISceneLoadedEvent += Init;
        }

        void Init()
        {
            // Unsubscribes first, so Init runs only once.
            GameController.instance.OnUISceneLoadedEvent -= Init;
            currentPoint = ViewPathType.ToPlayer;

            CameraObject = Camera.main.gameObject;
            // Needs the ToPlayer ViewPath to be registered already, which ViewPath.Awake does.
            viewPoints[currentPoint].SetCameraToThisPoint(CameraObject, true);

            cameraTimes = new Dictionary<int, float>();

            for (int i = 0; i < GameController.ConfigManager.GeneralSettings.CameraTransitionTimeIntervals.Count; i++)
            {
                // Interval i is stored under key i+1; for example, intervals [0.5, 0.8] give {1:
                // 0.5, 2: 0.8}.
                cameraTimes.Add(i + 1, GameController.ConfigManager.GeneralSettings.CameraTransitionTimeIntervals[i]);
            }

            cameraUnitTimes = new Dictionary<int, float>();
            // Key 0 maps to zero time, so moving to the level already shown takes no time.
            cameraUnitTimes.Add(0, 0);
            for (int i = 0; i < GameController.ConfigManager.GeneralSettings.CameraUnitTransitionTimeIntervals.Count; i++)
            {
                cameraUnitTimes.Add(i + 1, GameController.ConfigManager.GeneralSettings.CameraUnitTransitionTimeIntervals[i]);
            }

            if (currentPoint != GameController.TutorialController.GetStartView())
            {
                // The jump to the tutorial start view is immediate, with transitionTime set to 0.
                StartMovement(GameController.TutorialController.GetStartView(), true);
            }
        }

        public void UpdateCamera()
        {
            CameraObject = Camera.main.gameObject;
        }

        public bool IsVerticalSwipeAvalible()
        {
            // Vertical swipes between unit levels are allowed only while the camera is stationary
            // at ToUnit.
            return isMoving == false && currentPoint == ViewPathType.ToUnit;
        }

        public ViewPathType GetCurrentViewPathType()
        {
            return currentPoint;
        }

        public void Swipe(bool left)
        {
            if (OnSwipe != null)
            {
                OnSwipe(left);
                return;
            }

            if (isMoving)
            {
                return;
            }

            // A left swipe steps to the previous index. If currentPoint is not in the list,
            // IndexOf returns -1, so a left swipe gives -2 and is rejected, and a right swipe
            // gives 0.
            int nextPoint = left ? orderedPathTypes.IndexOf(currentPoint) - 1 : orderedPathTypes.IndexOf(currentPoint) + 1;

            if (nextPoint < 0 || nextPoint >= orderedPathTypes.Count)
            {
                return;
            }

            // The customization and collection places can neither be left nor entered by a swipe.
            if (currentPoint == ViewPathType.ToCustomizePlace)
            {
                return;
            }

            if (orderedPathTypes[nextPoint] == ViewPathType.ToCustomizePlace)
            {
                return;
            }

            if (currentPoint == ViewPathType.CollectionPlace)
            {
                return;
            }

            if (orderedPathTypes[nextPoint] == ViewPathType.CollectionPlace)
            {
                return;
            }

            StartMovement(orderedPathTypes[nextPoint]);
        }

        public void StartMovement(ViewPathType destinationPath, bool immideatly = false)
        {
            toPoint = destinationPath;

            if (immideatly)
            {
                transitionTime = 0;
            }
            else
            {
                if (immideatlyMovements.Contains(destinationPath))
                {
                    transitionTime = 0;
                }
                else if (immideatlyMovements.Contains(currentPoint))
                {
                    transitionTime = 0;
                }
                else
                {
                    // Time depends on the step distance, with a minimum of 1; for example, moving
                    // from index 1 to index 4 gives diff 3 and uses cameraTimes[3]. cameraTimes
                    // must contain that key.
                    int fromPointIndex = orderedPathTypes.IndexOf(currentPoint);
                    int toPointIndex = orderedPathTypes.IndexOf(destinationPath);

                    int diff = Mathf.Abs(fromPointIndex - toPointIndex);
                    diff = diff > 0 ? diff : 1;

                    transitionTime = cameraTimes[diff];
                }
            }

            // Both events fire before currentPoint changes, so they receive the origin view.
            if (OnTransitionStart != null)
            {
                OnTransitionStart(currentPoint);
            }
            if (OnCustomTransitionStart != null)
            {
                OnCustomTransitionStart(currentPoint, destinationPath);
            }

            // Resetting the level here, before the two-leg check, means re-targeting ToUnit while
            // at ToUnit skips the scroll back.
            if (destinationPath == ViewPathType.ToUnit)
            {
                currentUnitLevelView = 0;
            }


            // toPoint is already set, so when this leg ends Update performs the second leg.
            // MoveToUnitLevel also overwrites transitionTime with the unit time.
            if (currentPoint == ViewPathType.ToUnit && currentUnitLevelView != 0 && destinationPath != ViewPathType.CollectionPlace)
            {
                isScrollingToDefaultView = true;
                MoveToUnitLevel(0);

                return;
            }

            if (isUnitMovement)
            {
                // Clearing the flag makes the end of this view-point move raise OnTransitionEnd.
                isUnitMovement = false;
            }

            // Throws if the destination type was never registered.
            Move(viewPoints[destinationPath].gameObject.transform);
        }

        public void ScrollToFirstUnitView()
        {
            // Only notifies subscribers with level 0; the camera itself is not moved here.
            if (OnUnitSwipe != null)
            {
                OnUnitSwipe(0);
            }
        }

        //LEVEL PART

        public void MoveToNextUnitLevel(bool up)
        {
            // Does not move the camera; it only raises OnUnitSwipe with the neighbouring level.
            // The bounds check assumes the levels are keyed 0 to Count-1.
            int next = up ? currentUnitLevelView + 1 : currentUnitLevelView - 1;
            if (next < levelPoints.Count && next >= 0)
            {
                if (OnUnitSwipe != null)
                {
                    OnUnitSwipe(next);
                }
            }
        }

        public void MoveToUnitLevel(int level)
        {
            // For example, moving from level 3 to level 1 uses cameraUnitTimes[2].
            int diffOfViewIndex = Mathf.Abs(currentUnitLevelView - level);

            transitionTime = cameraUnitTimes[diffOfViewIndex];

            // During a scroll back this stays false, so Update chains the next leg instead of
            // ending quietly.
            isUnitMovement = !isScrollingToDefaultView;
            Move(levelPoints[level].transform);
            currentUnitLevelView = level;
        }

  // end level part

        private void Move(Transform to)
        {
            // Captures the camera's pose as the blend start. currentTo is read every frame, so a
            // target that moves is followed.
            currentFromVector3 = CameraObject.transform.position;
            currentFromRotation = CameraObject.transform.rotation;
            currentTo = to;
            currentTime = 0;
            isMoving = true;
        }

        void Update()
        {
            // While a manual blend runs, the regular movement does not advance, because
            // currentTime is not incremented.
            if (needManualLerp)
            {
                currentLerpTime += Time.deltaTime;

                // The factor is the fraction of time elapsed and is clamped to 1 on the final
                // frame; for example, with a 2 s blend, after 1.5 s the factor is 0.75.
                float factor = currentLerpTime / manualLerpTime;

                if (factor >= 1f)
                {
                    needManualLerp = false;
                    factor = 1f;
                }

            
                    // currentTransform is the camera's own transform, so each frame blends from
                    // the camera's present pose. The motion therefore eases toward the target and
                    // arrives when the factor reaches 1.
                    CameraObject.transform.position = Vector3.Lerp(currentTransform.position, targetTransform.position, factor);
                    CameraObject.transform.rotation = Quaternion.Slerp(currentTransform.rotation, targetTransform.rotation, factor);

                if (!needManualLerp)
                {
                    OnLerpEnd.SafeInvoke();
                    // The callback is cleared after firing, so a later blend without a callback
                    // does not repeat it.
                    OnLerpEnd = null;
                }

                return;
            }

            if (isMoving)
            {
                currentTime += Time.deltaTime;
                // Vector3.Lerp clamps the fraction at 1, so a transitionTime of 0 snaps to the
                // target on the first frame.
                CameraObject.transform.position = Vector3.Lerp(currentFromVector3, currentTo.transform.position, currentTime / transitionTime);
                CameraObject.transform.rotation = Quaternion.Lerp(currentFromRotation, currentTo.transform.rotation, currentTime / transitionTime);
            }

            if (currentTime >= transitionTime && isMoving)
            {
                currentTime = 0;
                isMoving = false;
                // currentPoint changes only when a leg finishes; for the scroll back it is set to
                // the final destination before the second leg starts.
                currentPoint = toPoint;

                if (isScrollingToDefaultView)
                {
                    isScrollingToDefaultView = false;
                    // Time for the second leg depends on the steps from ToUnit to the destination;
                    // for example, ToUnit at index 2 and a destination at index 0 use
                    // cameraTimes[2].
                    int diffOfViewIndex = Mathf.Abs(orderedPathTypes.IndexOf(ViewPathType.ToUnit) - orderedPathTypes.IndexOf(toPoint));

                    transitionTime = cameraTimes[diffOfViewIndex];
                    Move(viewPoints[toPoint].gameObject.transform);

                    return;
                }

                // Level moves end without raising OnTransitionEnd.
                if (isUnitMovement)
                {
                    isUnitMovement = false;
                    return;
                }

                if (OnTransitionEnd != null)
                {
                    OnTransitionEnd(currentPoint);
                }
            }
        }

        public void ResetOnSwipeCallback()
        {
            // Removes every subscriber, so Swipe goes back to moving the camera.
            OnSwipe = null;
        }

        /// <summary>
        /// CameraObject must have been set by Init or UpdateCamera. Any pending OnLerpEnd is
        /// replaced.
        /// </summary>
        public void LerpToTransform(Transform targetTransform, float time, Action OnLerpEnd = null)
        {
            currentTransform = CameraObject.transform;
            this.targetTransform = targetTransform;
            this.manualLerpTime = time;
            currentLerpTime = 0;
            needManualLerp = true;
            this.OnLerpEnd = OnLerpEnd;
        }

        //register part
        public void RegisterViewPoint(ViewPathType type, ViewPath viewPoint)
        {
            // A later registration for the same type replaces the earlier one.
            if (!viewPoints.ContainsKey(type))
            {
                viewPoints.Add(type, viewPoint);
            }
            else
            {
                viewPoints[type] = viewPoint;
            }
        }

        public void RegisterViewUnitPoint(int level, GameObject point)
        {
            // A later registration for the same level replaces the earlier one.
            if (!levelPoints.ContainsKey(level))
            {
                levelPoints.Add(level, point);
            }
            else
            {
                levelPoints[level] = point;
            }
        }

        public ViewPath GetViewPathByType(ViewPathType type)
        {
            // The Dictionary indexer throws KeyNotFoundException for a type that was never
            // registered.
            return viewPoints[type];
        }

        //end register part
        public List<ViewPathType> OrderedPathTypes
        {
            get { return orderedPathTypes; }
        }

        public float GetCurrentTransitionTime()
        {
            return transitionTime;
        }

        public ViewPathType ToPoint
        {
            get { return toPoint; }
        }
    }
}
