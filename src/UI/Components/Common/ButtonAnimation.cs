/*
 * Holds an Animator reference and an animation name assigned in the Unity inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components.Common
{
    public class ButtonAnimation : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private string _animtionName;

        public void PlayAnimation()
        {
        }
    }
}
