/*
 * Raises OnEvent each time this component is enabled, including first activation.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class GoEnableListener : MonoBehaviour 
    {
        public event Action OnEvent;
        
        private void OnEnable()
        {
            OnEvent.SafeInvoke();
        }
    }
}
