/*
 * Shows either the empty back or the check graphic of a star. The graphic follows the toggle's
 * state on Awake and the value passed to ChangeValue after that.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Collection
{
    public class StarToggle : MonoBehaviour
    {
        [SerializeField] private Toggle toggle;
        [SerializeField] private int tier;

        [SerializeField] private GameObject backContainer;
        [SerializeField] private GameObject checkContainer;
        
        void Awake()
        {
            backContainer.SetActive(!toggle.isOn);
            checkContainer.SetActive(toggle.isOn);
        }

        public void ChangeValue(bool value)
        {
            backContainer.SetActive(!value);
            checkContainer.SetActive(value);
        }
    }
}
