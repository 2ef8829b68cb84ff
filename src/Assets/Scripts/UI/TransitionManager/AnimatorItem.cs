/*
 * Inspector-editable pairing of an Animator with an animation name string.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.TransitionManager
{
    [Serializable]
    public class AnimatorItem
    {
        public Animator Animator;
        public String Animation;
    }
}
