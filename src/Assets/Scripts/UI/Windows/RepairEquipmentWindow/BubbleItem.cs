/*
 * Shows a localized label with detailId passed as its format parameter.
 */
using Assets.Scripts.Game.Locale;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class CraftBubbleItem : MonoBehaviour 
    {
        [SerializeField] private UILocale infoLabel;

        public void Init(int detailId)
        {
            infoLabel.SetParams(detailId);
        }
    }
}
