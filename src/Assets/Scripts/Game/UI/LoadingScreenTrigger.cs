/*
 * Subscribes to the game controller's UI-scene-loaded event at Start, and on its first firing
 * removes its own handler, so it reacts only once.
 */
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.UI {
  using UnityEngine;

  class LoadingScreenTrigger : MonoBehaviour {
    [SerializeField] private LoadingScreen loadingScreen;

    private void Start() {
      GameController.instance.OnUISceneLoadedEvent += HideLoadingScreen;
    }

    void HideLoadingScreen() {
      GameController.instance.OnUISceneLoadedEvent -= HideLoadingScreen;
    }
  }
}
