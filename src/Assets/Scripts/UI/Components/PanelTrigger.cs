/*
 * Raises OnEnablePanel each time this object becomes enabled.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class PanelTrigger : MonoBehaviour
    {
        public event Action OnEnablePanel;

        private void OnEnable()
        {
            OnEnablePanel.SafeInvoke();
        }
    }
}
