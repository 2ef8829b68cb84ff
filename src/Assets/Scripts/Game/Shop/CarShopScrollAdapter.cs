/*
 * Links the salon platform events to the podium animation on the same GameObject. Hide and show
 * requests drive the podium, and once the podium reports that it is hidden, the proxy is asked to
 * change the displayed model.
 */
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class CarShopScrollAdapter : MonoBehaviour
    {
        private PodiumAnimation podiumAnimation;
        

        private void Awake()
        {
            podiumAnimation = GetComponent<PodiumAnimation>();
            GameController.ProxyController.OnHideSalonPlatform += HidePlatform;
            GameController.ProxyController.OnShowSalonPlatform += ShowPlatform;
            podiumAnimation.OnHidePlatform += ChangeModel;
        }
       
        private void HidePlatform()
        {
            podiumAnimation.HidePodium();
        }

        private void ShowPlatform()
        {
            podiumAnimation.ShowPodium();
        }

        private void ChangeModel()
        {
            GameController.ProxyController.ChangeSalonModel();
        }

        /// <summary>
        /// The handlers are removed here so that the proxy and the podium stop calling into a
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            GameController.ProxyController.OnHideSalonPlatform -= HidePlatform;
            GameController.ProxyController.OnShowSalonPlatform -= ShowPlatform;
            podiumAnimation.OnHidePlatform -= ChangeModel;
        }
    }
}
