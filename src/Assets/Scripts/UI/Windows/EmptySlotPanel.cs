/*
 * MonoBehaviour with an empty body: attached to a GameObject, it adds no behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    public class EmptySlotPanel : MonoBehaviour
    {
    }
}
