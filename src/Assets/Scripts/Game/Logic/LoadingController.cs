using UnityEngine;

namespace Assets.Scripts.Game.Logic {
    public class LoadingController : MonoBehaviour {
        /// <summary>
        /// Start runs after the scene's Awake calls, so loading completes once objects exist.
        /// </summary>
        void Start() {
			GameController.LocationController.CallCompleteLoadingAction(); //завершить загрузку после завершения структуры сцены
        }

    }
}
