/*
 * Connects the proxy controller's hide and show requests to the PodiumAnimation on this
 * GameObject. When a hide finishes, the podium's OnHidePlatform event calls ChangeCraftModel, so
 * the model is swapped while the platform is down.
 */
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Components
{
    public class CarCraftScrollAdapter : MonoBehaviour
    {
        private PodiumAnimation podiumAnimation;

		private void Awake()
		{
			podiumAnimation = GetComponent<PodiumAnimation>();
			GameController.ProxyController.OnHideCraftPlatform += HidePlatform;
			GameController.ProxyController.OnShowCraftPlatform += ShowPlatform;
			podiumAnimation.OnHidePlatform += ChangeModel;
		}

		public void HidePlatform()
		{
			podiumAnimation.HidePodium();
		}

		public void ShowPlatform()
		{
			podiumAnimation.ShowPodium();
		}

		public void ChangeModel()
		{
			GameController.ProxyController.ChangeCraftModel();
		}

		void OnDestroy()
        {
            // Removes all three handlers so that neither the controller nor the podium calls into
            // a destroyed component.
            GameController.ProxyController.OnHideCraftPlatform -= HidePlatform;
            GameController.ProxyController.OnShowCraftPlatform -= ShowPlatform;
            podiumAnimation.OnHidePlatform -= ChangeModel;
        }
    }
}
