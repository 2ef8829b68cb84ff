/*
 * Runs one workplace slot in a Unity scene: it shows the unit assigned to it and reacts to taps on
 * it. Init stores the unit and subscribes to tap and unit-state events. Whenever the unit for this
 * workplace's ID changes, UpdateWorkplaceStatus either loads the unit's prefab bundle and spawns a
 * pooled model at the anchor, or tears the current model down. The tap colliders are shared state:
 * the configured colliders plus those from the spawned model's ColliderContainer, which are
 * removed again when that model is replaced or cleared. OnDestroy removes the handlers Init added.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class UnitWorkplace : MonoBehaviour
    {
        [SerializeField]
        List<Collider> tapAreaColliders;

        [SerializeField]
        public int ID;

        [SerializeField]
        GameObject modelAnchor;

        [SerializeField]
        Transform emitter;

        /// <summary>
        /// True while a unit is assigned. When true, a tap opens the store whatever the lock state
        /// is.
        /// </summary>
        bool isBusy;

        GameObject unitModel;
        SimpleModelAnimation unitAnimation;
        SimpleModelAnimation workPlaceAnimator;

        public Unit Unit { get; set; }

        [SerializeField]
        GameObject LockObject;
        /// <summary>
        /// Set by LockWorkplace and UnLockWorkplace, and read only when the workplace has no unit.
        /// </summary>
        bool isLockPlace = false;

        /// <summary>
        /// Overwrites the serialized fields. The collider is added only if it is not already in the
        /// list, so repeated calls with the same collider leave a single entry.
        /// </summary>
        public void SetFields(int id, Collider collider, GameObject anchor, Transform emitter)
        {
            ID = id;
            modelAnchor = anchor;
            this.emitter = emitter;

            if (tapAreaColliders == null)
            {
                tapAreaColliders = new List<Collider>();
                tapAreaColliders.Add(collider);
            }
            else if (!tapAreaColliders.Contains(collider))
            {
                tapAreaColliders.Add(collider);
            }
        }

        /// <summary>
        /// A null unit leaves the workplace empty. workPlaceAnimator may be null if this GameObject
        /// has no SimpleModelAnimation; the play and stop methods check for that.
        /// </summary>
        public void Init(Unit unit)
        {
            workPlaceAnimator = GetComponent<SimpleModelAnimation>();
            Unit = unit;
            UpdateWorkplaceStatus();
            GameController.InputController.OnTapOnObject += TapOnObject;
            GameController.UnitController.OnUnitStateChanged += OnUnitStateChangedCallback;
        }

        public void PlayWorkPlaceAnimation()
        {
            // The IsPlayingOne check keeps an animation that is already running from being
            // restarted.
            if (workPlaceAnimator != null && !workPlaceAnimator.IsPlayingOne)
            {
                workPlaceAnimator.PlayAnimation(true);
            }
        }

        public void StopWorkPlaceAnimation()
        {
            if (workPlaceAnimator != null)
            {
                workPlaceAnimator.StopAnimation();
            }
        }

        private void OnUnitStateChangedCallback(Unit unit, int workplaceID)
        {
            // The event reaches every workplace, so only the one whose ID matches takes the unit.
            // A null unit clears it.
            if (ID != workplaceID)
                return;

            Unit = unit;
            UpdateWorkplaceStatus();
        }

        private void UpdateWorkplaceStatus()
        {
            if (Unit != null)
            {
                isBusy = true;

                // The model is spawned in the LoadUnitBundle callback. The lock object is hidden
                // because an occupied place shows no lock.
                GameController.ResourceManager.LoadBundleSync(Unit.UnitParam.GetPrefabName(), LoadUnitBundle);

                if (LockObject != null) LockObject.SetActive(false);
            }
            else
            {
                if (unitModel != null)
                {
                    if (unitAnimation != null)
                    {
                        unitAnimation.StopAnimation();
                        unitAnimation = null;
                    }

                    // Only the colliders that came from the model are removed, so the configured
                    // tap areas stay.
                    var unitCollider = unitModel.GetComponent<Engine.ColliderContainer>();
                    if (unitCollider != null) tapAreaColliders.RemoveAll(unitCollider.Colliders.Contains);
                    ObjectPool.Destroy(unitModel);
                    unitModel = null;
                }
                isBusy = false;
            }
        }

        /// <summary>
        /// Any existing model is replaced, for example when one unit takes over from another. Its
        /// colliders are dropped before the new model is placed at the anchor's position and
        /// rotation.
        /// </summary>
        private void LoadUnitBundle(bool result, string prefName)
        {
            if (!result)
            {
                Debug.LogErrorFormat("error loading bundle {0}", prefName);
                return;
            }

            var unitPrefab = GameController.ResourceManager.GetSyncResources<GameObject>(Unit.UnitParam.GetPrefabName(), Unit.UnitParam.GetPrefabName());
            if (unitModel != null)
            {
                if (unitAnimation != null) unitAnimation.StopAnimation();
                var oldCollider = unitModel.GetComponent<Engine.ColliderContainer>();
                if (oldCollider != null) tapAreaColliders.RemoveAll(oldCollider.Colliders.Contains);
                ObjectPool.Destroy(unitModel);
            }
            unitModel = ObjectPool.Instantiate(unitPrefab, modelAnchor.transform.position, modelAnchor.transform.rotation, false);
            var unitCollider = unitModel.GetComponent<Engine.ColliderContainer>();
            unitAnimation = unitModel.GetComponent<SimpleModelAnimation>();
            unitAnimation.PlayRandomAnimation(GameController.ConfigManager.UnitsSettings.delayAnimationTime);

            // The workplace animation starts only for hired units.
            if (Unit.UnitData.IsHired)
            {
                PlayWorkPlaceAnimation();
            }

            // The bundle is unloaded once the instance exists, because the prefab is no longer
            // needed.
            GameController.ResourceManager.UnloadBundle(Unit.UnitParam.GetPrefabName());

            // Without a ColliderContainer the model is still shown, but taps on it are not
            // recognised.
            if (unitCollider == null)
            {
                Debug.LogError("Need ColliderContainer on unit prefab");
                return;
            }

            // The list is null if it was neither serialized nor filled by SetFields.
            if (tapAreaColliders == null)
            {
                tapAreaColliders = new List<Collider>();
            }

            tapAreaColliders.AddRange(unitCollider.Colliders);
        }

        private void TapOnObject(Collider targetCollider, bool isFroceTouch)
        {
            if (tapAreaColliders.Contains(targetCollider))
            {
                // Both the busy branch and the unlocked branch open the same store window for this
                // ID. Only a locked, empty place shows a message box instead.
                if (isBusy)
                {
                    WindowManager.Open(WindowId.UnitStoreWindow, new UnitStoreWindowData() { workplaceID = ID });
                }
                else if (!isLockPlace)
                {
                    WindowManager.Open(WindowId.UnitStoreWindow, new UnitStoreWindowData() { workplaceID = ID });
                }
                else
                {
                    MessageBoxWindowData messageBoxWindowData = null;
                    //need upgrade plugin grade level
                    if (GameController.Player.UnitsCounts.GetValue() < GameController.LocationController.CountGrade.GetValue())
                    {
                        messageBoxWindowData = new MessageBoxWindowData()
                        {
                            headerKey = "MessageBox_Header_NoPlaceForUnit",
                            bodyKey = "NO_FREE_UNIT_WORKPLACES_GRADE",
                            needOKButton = true,
                            needMoneyButton = false,
                            needCancleButton = false,
                            customIconName = "NoUnitPlaces_icon",
                            OnOKClick = OnOkNoFreeClick
                        };
                    }
                    //need upgrade location
                    else
                    {
                        messageBoxWindowData = new MessageBoxWindowData()
                        {
                            headerKey = "MessageBox_Header_NoPlaceForUnit",
                            bodyKey = "NO_FREE_UNIT_WORKPLACES_LOCATION",
                            needOKButton = true,
                            needMoneyButton = false,
                            needCancleButton = false,
                            customIconName = "NoUnitPlacesLocation_icon",
                            OnOKClick = OnOkNoFreeClick
                        };
                    }

                    WindowManager.Open(WindowId.MessageBox, messageBoxWindowData);
                }
            }
        }

        private void OnOkNoFreeClick()
        {
            // Opens the location upgrade, resetting the open windows, whichever of the two
            // messages led here.
            WindowManager.OpenWithResetAll(WindowId.UpgradeLocation, null);
        }

        private void OnDestroy()
        {
            // Returns the spawned model to the pool before unsubscribing from the events.
            if (unitModel != null)
            {
                unitAnimation.StopAnimation();
                unitAnimation = null;
                ObjectPool.Destroy(unitModel);
            }
            GameController.InputController.OnTapOnObject -= TapOnObject;
            GameController.UnitController.OnUnitStateChanged -= OnUnitStateChangedCallback;
        }

        /// <summary>
        /// Reads the emitter's world position at the moment of each call, so it follows the emitter
        /// if it moves.
        /// </summary>
        public Vector3 PointEmitter
        {
            get
            {
                return emitter.position;
            }
        }

        /// <summary>
        /// The lock object is shown only when the place is empty, but the flag is set either way.
        /// If a unit leaves later, taps show the message box while the lock object stays hidden
        /// until this method runs again.
        /// </summary>
        public void LockWorkplace()
        {
            if (LockObject != null && !isBusy)
                LockObject.SetActive(true);
            isLockPlace = true;
        }

        public void UnLockWorkplace()
        {
            if (LockObject != null)
                LockObject.SetActive(false);
            isLockPlace = false;
        }
    }
}
