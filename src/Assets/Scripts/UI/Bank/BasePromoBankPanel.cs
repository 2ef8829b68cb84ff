/*
 * Promo panel base: type selects the panel, and OnEndAction reruns the rotation.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Components.Bank
{
    public class BasePromoBankPanel : MonoBehaviour
    {
        [SerializeField] public BankPromoBlockType type;
        public Action OnEndAction;
    }
}
