/*
 * Holds the inspector-set settings for one UI transition and exposes them through read-only
 * properties. These are direction, time, type, a DOTween Ease, an end position, a flag with X and
 * Y AnimationCurves for custom easing, and block transition data. Nothing here runs an animation.
 * Other code reads these properties and applies them. None of the properties has a setter, so the
 * values change only through serialized data, such as edits made in the inspector.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.TransitionManager
{
    [Serializable]
    public class Transition
    {
        /// <summary>
        /// Fields stay private with SerializeField so the inspector can edit them while code only
        /// reads them through the getters below.
        /// </summary>
        [SerializeField]
        [Tooltip("Direction animation")]
        private Direction direction;

        [SerializeField]
        [Tooltip("Time animation")]
        private float time;

        [SerializeField]
        [Tooltip("Type animation")]
        private TypeTransition type;

        /// <summary>
        /// The Ease enum comes from the DOTween library (DG.Tweening).
        /// </summary>
        [SerializeField]
        [Tooltip("DoTween Easing type")]
        private Ease easing;

        /// <summary>
        /// Per its tooltip, this position matters only for the point-based transition types and is
        /// ignored by the others.
        /// </summary>
        [SerializeField]
        [Tooltip("EndPosition. Using to MoveToPoint and StaleToPoint animations")]
        private TransitionPosition position;

        [SerializeField]
        [Tooltip("is use Animation Curve from easing animation")]
        private bool customEase;

        /// <summary>
        /// The X and Y curves sit beside the Ease value, and the CustomEase flag is what tells a
        /// consumer to use them.
        /// </summary>
        [SerializeField]
        [Tooltip("x Animation curve")]
        private AnimationCurve easeX;

        [SerializeField]
        [Tooltip("y Animation curve")]
        private AnimationCurve easeY;

        /// <summary>
        /// Block-based transition data; its lists are filled in the inspector and may be empty.
        /// </summary>
        [SerializeField]
        private BlockTransition blockTransition;

        public Direction Direction
        {
            get
            {
                return direction;
            }
        }

        public float Time
        {
            get
            {
                return time;
            }
        }

        public TypeTransition Type
        {
            get
            {
                return type;
            }
        }

        public Ease Easing
        {
            get
            {
                return easing;
            }
        }

        public TransitionPosition Position
        {
            get
            {
                return position;
            }
        }

        public bool CustomEase
        {
            get
            {
                return customEase;
            }
        }

        public AnimationCurve EaseX
        {
            get
            {
                return easeX;
            }
        }

        public AnimationCurve EaseY
        {
            get
            {
                return easeY;
            }
        }

        public BlockTransition BlockTransition
        {
            get
            {
                return blockTransition;
            }
        }
    }
}
