/*
 * Asset holding the default open and hide transitions that TransitionManager.Animate uses for
 * windows without their own, plus a serialized read-only X/Y pair.
 */
using UnityEngine;

namespace Assets.Scripts.UI.TransitionManager
{
    [CreateAssetMenu(fileName = "TransitionSettings", menuName = "SyviVel/WindowTransition/CreateSettings", order = 1000)]
    public class TransitionSettings : ScriptableObject
    {
        public Transition OpenTransition;
        public Transition HideTransition;
    }

    [System.Serializable]
    public class TransitionPosition
    {
        [SerializeField] private float x;
        [SerializeField] private float y;

        public float X => x;
        public float Y => y;
    }
}
