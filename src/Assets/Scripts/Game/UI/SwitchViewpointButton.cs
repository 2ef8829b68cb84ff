/*
 * Starts camera movement along the serialized viewpoint path, passing false as the second
 * argument.
 */
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.UI {
  public class SwitchViewpointButton : MonoBehaviour {
    [SerializeField] private ViewPathType viewPointType;

    public void SwithViewPoint() {
      GameController.ViewPathController.StartMovement(viewPointType, false);
    }
  }
}
