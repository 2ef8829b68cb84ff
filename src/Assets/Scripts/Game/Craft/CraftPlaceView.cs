/*
 * Scene component of a craft place. It turns taps on its colliders into the callback set by the
 * model, exposes the bubble anchor, and maps each CraftState to an animator trigger. It subscribes
 * to global tap and location-loading events in Awake. After location loading starts, state changes
 * are ignored for the rest of the object's life.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Craft
{
    [RequireComponent(typeof(BoxCollider))]
    public class CraftPlaceView : MonoBehaviour
    {
        [SerializeField] private Renderer renderer;

        [SerializeField] private GameObject bubblePoint;

        private Action tapToModelAction;

        [SerializeField] private List<Collider> tapAreaColliders;

        [SerializeField] private Animator animator;

        /// <summary>
        /// Name of the last trigger set; it is reset before the next one is set.
        /// </summary>
        private string currentState;
        
        /// <summary>
        /// Cleared by OnStartLoadingLocation and never set back.
        /// </summary>
        private bool isUpdateState = true;

        private void Awake()
        {
            GameController.InputController.OnTapOnObject += OnTapObject;
            GameController.LocationController.OnStartLoading += OnStartLoadingLocation;
            // Replaces any animator assigned in the inspector with the one on this object.
            animator = GetComponent<Animator>();
        }

        private void OnDestroy()
        {
            tapToModelAction = null;
            GameController.InputController.OnTapOnObject -= OnTapObject;
        }


        /// <summary>
        /// Creates the collider list when it is null, and adds the collider only if it is not
        /// already there.
        /// </summary>
        public void SetFields(Renderer renderer, GameObject bubble, Collider collider)
        {
            this.renderer = renderer;
            bubblePoint = bubble;
            if (tapAreaColliders == null)
            {
                tapAreaColliders = new List<Collider>() { collider };
            }
            else if(!tapAreaColliders.Contains(collider))
            {
                tapAreaColliders.Add(collider);
            }
        }

        private void OnStartLoadingLocation()
        {
            isUpdateState = false;
        }

        /// <summary>
        /// Complete maps to "done", Progress to "progress" and Ready to "empty"; nothing plays
        /// while updates are off.
        /// </summary>
        public void SetState(CraftState state)
        {
            if (!isUpdateState){
                return;
            }
            switch (state)
            {
                case CraftState.Complete:
                    PlayStateAnimation("done");
                    break;
                case CraftState.Progress:
                    PlayStateAnimation("progress");
                    break;
                case CraftState.Ready:
                    PlayStateAnimation("empty");
                    break;
            }
        }

        /// <summary>
        /// Repeating the current name does nothing. Moving from "empty" to "progress" resets the
        /// "empty" trigger first, so only one trigger stays pending.
        /// </summary>
        private void PlayStateAnimation(string animationName)
        {
            
            if (currentState != animationName)
            {
                if (!string.IsNullOrEmpty(currentState))
                {
                    animator.ResetTrigger(currentState);                    
                }
                currentState = animationName;
                animator.SetTrigger(currentState);
            }
            
        }

        public GameObject BubblePoint{get { return bubblePoint; }}

        /// <summary>
        /// Only taps on this place's own colliders reach the model callback.
        /// </summary>
        private void OnTapObject(Collider col, bool isForceTouch)
        {
            if (tapAreaColliders.Contains(col))
            {
                if (tapToModelAction != null)
                {
                    tapToModelAction();
                }
            }
        }

        /// <summary>
        /// Holds a single callback; a later call replaces the earlier one.
        /// </summary>
        public void AddTapAction(Action tapAction)
        {
            tapToModelAction = tapAction;
        }
    }
}
