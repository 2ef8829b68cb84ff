/*
 * Inspector-editable data for one animated block: its RectTransform and CanvasGroup, X, Y and fade
 * curves, a LastAnimation flag, and a Time value.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.TransitionManager
{
    [Serializable]
    public class BlockItem
    {
        public RectTransform AnimateTransform;
        public CanvasGroup AnimateFadeGroup;  
        public AnimationCurve TransformCurveX;
        public AnimationCurve TransformCurveY;
        public AnimationCurve FadeCurve;
        public bool LastAnimation;
        public float Time;  
    }
}
