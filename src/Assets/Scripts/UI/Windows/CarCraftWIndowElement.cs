/*
 * Holds one custom resource config for a car craft slot and shows its name through the localized
 * label. SetItem fills or clears the slot, and Unuse raises OnUnuse with the held config before
 * clearing, so listeners can take the resource back.
 */
using System;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    class CarCraftWindowElement : MonoBehaviour
    {
        #region properties

        [SerializeField] private CustomResourceType type;
        public CustomResourceType Type => type;

	    [SerializeField] private UILocale name;

        private OneCustomResourceConfig data;

        /// <summary>
        /// A slot counts as used exactly while it holds a config; both SetItem(null) and Unuse
        /// clear it.
        /// </summary>
        public bool isUsed => data != null;
        public int dataID => data.GetID();
        #endregion

        #region public events

        public event Action<OneCustomResourceConfig> OnUnuse;

        #endregion

        public void SetItem(OneCustomResourceConfig resourceData)
        {
            if (resourceData == null)
            {
                data = null;
                name.SetNewToken(string.Empty);
                return;
            }

            data = resourceData;
            name.SetNewToken(resourceData.GetName());
        }

        public void Unuse()
        {
            if (data == null)
            {
                return;
            }
            // Raised before data is cleared, so handlers receive the config that was in the slot.
            OnUnuse.SafeInvoke(data);
            
            data = null;
            name.SetNewToken(string.Empty);
        }
    }
}
