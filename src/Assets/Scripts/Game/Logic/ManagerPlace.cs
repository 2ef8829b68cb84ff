/*
 * Shows the active manager's model at an anchor and opens the managers window when the player taps
 * any registered collider. On Awake and on each manager state change, it checks the model already
 * shown against the wanted prefab: it keeps the model, removes it, or loads a new one from an
 * asset bundle. When the bundle arrives, the model is placed under the anchor and its own
 * colliders join the tap list.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Components;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class ManagerPlace : MonoBehaviour
    {
        /// <summary>
        /// Tap targets, filled from the inspector, from SetFields and from each loaded model's
        /// ColliderContainer.
        /// </summary>
        [SerializeField] List<Collider> colliders;
        [SerializeField] GameObject managerAnchor;

        /// <summary>
        /// Model now under the anchor, or null when none is shown.
        /// </summary>
        private GameObject currentModel; 

        /// <summary>
        /// Sets the anchor and registers a collider, creating the list if needed and skipping a
        /// collider already in it.
        /// </summary>
        public void SetFields(Collider collider, GameObject anchor)
        {
            this.managerAnchor = anchor;

            if(colliders == null)
            {
                colliders = new List<Collider>();
                colliders.Add(collider);
            }
            else
            if (!colliders.Contains(collider))
                colliders.Add(collider);
        }

        /// <summary>
        /// Subscribes before building the model so that later changes are seen; OnDestroy removes
        /// both handlers.
        /// </summary>
        private void Awake()
        {
            GameController.InputController.OnTapOnObject += OnObjectTap;
            GameController.ManagerController.OnCurrentManagerStateChanged += OnCurrentManagerStateChangedCallback;

            UpdateModelState();
        }

        private void OnDestroy()
        {
            GameController.InputController.OnTapOnObject -= OnObjectTap;
            GameController.ManagerController.OnCurrentManagerStateChanged -= OnCurrentManagerStateChangedCallback;
        }

        private void OnCurrentManagerStateChangedCallback()
        {
            UpdateModelState();
        }

        /// <summary>
        /// An active ID of -1 removes the model; any other ID keeps or loads the matching one.
        /// </summary>
        private void UpdateModelState()
        {
            if (GameController.ManagerController.CurrentManagerID == -1)
            {
                RemoveModel();
            }
            else
            {
                CreateManagerModel();
            }
        }

        /// <summary>
        /// The shown model stays when its object name contains the current prefab name, so extra
        /// text around that name still matches; otherwise it is removed before the new bundle is
        /// requested.
        /// </summary>
        private void CreateManagerModel()
        {
            if (currentModel != null)
            {
                string currentName = currentModel.name;

                string currentManagerName =
                    GameController.ManagerController.currentManagerSettings.GetPrefab();

                if (currentName.Contains(currentManagerName))
                {
                    return;
                }
                else
                {
                    RemoveModel();
                }
            }

            GameController.ResourceManager.LoadBundle(GameController.ManagerController.currentManagerSettings.GetPrefab(),
                                                        OnCompleteLoadBundle);
        }

        /// <summary>
        /// The prefab name is read again from the current manager, not from bName. SetParent with
        /// worldPositionStays false turns the position and rotation passed to Instantiate into
        /// local values under the anchor. The bundle is unloaded once the instance exists.
        /// </summary>
        private void OnCompleteLoadBundle(bool result, string bName)
        {
            if(!result)
            {
                Debug.LogErrorFormat("error loading {0} bundle", bName);
                return;
            }

            string bundleName = GameController.ManagerController.currentManagerSettings.GetPrefab();
            GameObject resource = GameController.ResourceManager.GetSyncResources<GameObject>(bundleName, bundleName);
            currentModel = ObjectPool.Instantiate(resource, Vector3.zero, Quaternion.identity, false);
            currentModel.transform.SetParent(managerAnchor.transform, false);

            GameController.ResourceManager.UnloadBundle(bundleName);

            var container = currentModel.GetComponent<ColliderContainer>();
            currentModel.GetComponent<SimpleModelAnimation>().PlayRandomAnimation(GameController.ManagerController.currentManagerSettings.DelayAnimationTime);

            if (container == null)
            {
                Debug.LogError("Need ColliderContainer on maager prefab");
                return;
            }

            if(colliders == null)
            {
                colliders = new List<Collider>();
            }

            // Adds the model's own colliders so that tapping the model opens the window too.
            colliders.AddRange(container.Colliders);
        }

        /// <summary>
        /// Clears the reference after destroying, so the next CreateManagerModel loads a new model.
        /// </summary>
        private void RemoveModel()
        {
            if (currentModel != null)
            {
                ObjectPool.Destroy(currentModel);
                currentModel = null;
            }
        }

        private void OnObjectTap(Collider obj, bool isForceTouch)
        {
            if (colliders.Contains(obj))
            {
                WindowManager.Open(WindowId.Managers);
            }
        }
    }
}
