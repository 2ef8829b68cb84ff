/*
 * Holds the city locale token that an anchor gives to its pin.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    class QuestPinLocale : MonoBehaviour
    {
        [SerializeField] 
        public string CityLocale;
    }
}
