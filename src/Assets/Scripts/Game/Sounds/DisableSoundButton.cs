/*
 * An internal, empty MonoBehaviour with no fields or methods of its own.
 */
namespace Assets.Scripts.Game.Sounds
{
    using UnityEngine;

    internal class DisableSoundButton : MonoBehaviour {}
}
