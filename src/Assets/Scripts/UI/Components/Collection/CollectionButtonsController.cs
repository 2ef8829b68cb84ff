/*
 * Three tier toggles in a group. When a toggle turns on, it raises OnSelectTier with its tier
 * number. ResetComponent sets a flag that makes the next value callback, from any toggle and with
 * either value, be swallowed. InitComponent clears that flag and leaves tier 1 on.
 */
using System;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Collection
{
    public class CollectionButtonsController : MonoBehaviour
    {
        [SerializeField] private UILocale modeButtonText;
        [SerializeField] private Toggle toggleTier1;
        [SerializeField] private Toggle toggleTier2;
        [SerializeField] private Toggle toggleTier3;
        [SerializeField] private ToggleGroup toggleGroup;
        
        private Toggle currentTier;        

        /// <summary>
        /// One-shot suppression flag. Each tier handler clears it and returns on its first call
        /// after ResetComponent.
        /// </summary>
        private bool isReset;

        public event Action<int> OnSelectTier;

        public void InitComponent()
        {
            isReset = false;
            InitToggleGroup();
        }

        public void ResetComponent()
        {
            isReset = true;
        }

        private void InitToggleGroup()
        {
            // All toggles are switched off before tier 1 is switched on, so tier 1 is the one left
            // on and its handler receives true.
            toggleTier1.isOn = false;
            toggleTier2.isOn = false;
            toggleTier3.isOn = false;
            toggleTier1.isOn = true;
        }

        public void SetToggleTier(int tier)
        {
            toggleTier1.isOn = false;
            toggleTier2.isOn = false;
            toggleTier3.isOn = false;

            // A tier outside 1–3 leaves all three toggles off.
            if (tier == 1)
            {
                toggleTier1.isOn = true;
            }
            if (tier == 2)
            {
                toggleTier2.isOn = true;
            }
            if (tier == 3)
            {
                toggleTier3.isOn = true;
            }
        }


        public void ToggleTier1Value(bool value)
        {
            // The flag is consumed even by an off event. For example, after ResetComponent,
            // SetToggleTier(2) with tier 1 on spends the flag on tier 1 switching off, so tier 2
            // still raises OnSelectTier(2).
            if (isReset)
            {
                isReset = false;
                return;
            }

            // Off events raise nothing. Only the toggle that turns on reports its tier.
            if (value)
            {
                currentTier = toggleTier1;
                OnSelectTier.SafeInvoke(1);
            }
        }

        public void ToggleTier2Value(bool value)
        {
            if (isReset)
            {
                isReset = false;
                return;
            }

            if (value)
            {
                currentTier = toggleTier2;
                OnSelectTier.SafeInvoke(2);
            }
        }

        public void ToggleTier3Value(bool value)
        {
            if (isReset)
            {
                isReset = false;
                return;
            }

            if (value)
            {
                currentTier = toggleTier3;
                OnSelectTier.SafeInvoke(3);
            }
        }
    }
}
