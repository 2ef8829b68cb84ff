/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
namespace Assets.Scripts.Game.Sounds
{
    using UnityEngine;

    public class BlockButtonSound : MonoBehaviour
    {

    }
}
