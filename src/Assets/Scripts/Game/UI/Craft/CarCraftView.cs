/*
 * Holds scene references for the craft area: tap colliders, start and end points, a capture
 * position, and a car placeholder with its animator. It exposes these references to other code and
 * shows, hides and animates the placeholder by calling into the CarKit component and the Animator.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.CarKit;
using UnityEngine;

namespace Assets.Scripts.Game.Craft
{
    public class CarCraftView : MonoBehaviour
    {
        [SerializeField]private List<Collider>tapColliders;
        [SerializeField]private Transform startPoint;
        [SerializeField]private Transform endPoint;
        [SerializeField] private CarKit.CarKit carPlaceholder;
        [SerializeField]private Animator placeholderAnimator;
        [SerializeField]private Transform capturePosition;

        /// <summary>
        /// The collider is added only if it is not already listed, and the list is created when it
        /// is missing; start and end are always replaced.
        /// </summary>
        public void SetFields(Collider collider, Transform start, Transform end)
        {
            if (tapColliders == null)
            {
                tapColliders=new List<Collider>();
                tapColliders.Add(collider);
            } else if (!tapColliders.Contains(collider))
            {
                tapColliders.Add(collider);
            }

            startPoint = start;
            endPoint = end;
        }

        public List<Collider> TapColliders
        {
            get { return tapColliders; }
        }

        public Transform StartPoint
        {
            get { return startPoint; }
        }
        public Transform EndPoint
        {
            get { return endPoint; }
        }

        public Transform CapturePosition
        {
            get { return capturePosition; }
        }
        
        public void HidePlaceholder()
        {
            carPlaceholder.gameObject.SetActive(false);
            placeholderAnimator.Stop();
        }

        public void ShowPlaceholder(CraftPlaceholder placeholder)
        {
            carPlaceholder.gameObject.SetActive(true);
            // The object is activated before Draw so that the placeholder is visible when drawn.
            carPlaceholder.Draw(placeholder);
        }

        public void PlaySelectAnimation()
        {
            // This only sets the select parameter to true; nothing here sets it back to false.
            placeholderAnimator.SetBool("select", true);
        }

        public void ShowCraftAnimation()
        {
            carPlaceholder.ShowCraftAnimation();
        }

        public void HideCraftAnimation()
        {
            carPlaceholder.HideCraftAnimation();
        }
    }
}
