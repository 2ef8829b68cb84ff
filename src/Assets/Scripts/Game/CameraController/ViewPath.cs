/*
 * Moves the camera along a camera anchor point for one ViewPathType. Awake records the anchor's
 * starting pose, fetches the attached DOTweenPath and registers the anchor with the
 * ViewPathController under its type. The controller can place the camera on the recorded pose, or
 * play the path backwards or forwards with a completion callback.
 */
using Assets.Scripts.Game.Logic;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Game.CameraController
{
   public class ViewPath : MonoBehaviour
    {
        [SerializeField] ViewPathType type;
        [SerializeField] public Transform ScrollMax;
        [SerializeField] public Transform ScrollMin;

        private Vector3 startPosition;
        private Quaternion startRotation;
        private DOTweenPath doTweenPath;

        public delegate void MoveFunction();

        /// <summary>
        /// GameController.ViewPathController must already exist when this runs, or the registration
        /// fails.
        /// </summary>
        private void Awake()
        {
            startPosition = transform.position;
            startRotation = transform.rotation;
            doTweenPath = GetComponent<DOTweenPath>();

            GameController.ViewPathController.RegisterViewPoint(type, this);
        }

        public void SetCameraToThisPoint(GameObject cameraGameObject, bool withRotation = false)
        {
            // Puts the anchor back at its recorded start as well, so a path that moved it does not
            // shift later placements.
            transform.position = startPosition;
            cameraGameObject.transform.position = startPosition;

            if (withRotation)
            {
                cameraGameObject.transform.rotation = startRotation;
            }
        }

        public void MoveToPresetPosition(TweenCallback onCompleteCallback)
        {
            // DOTween's OnRewind replaces any earlier rewind callback, so only the latest caller
            // is notified.
            doTweenPath.tween.OnRewind(onCompleteCallback);
            doTweenPath.DOPlayBackwards();
        }

        public void ResetToPresetPosition(TweenCallback onCompleteCallback)
        {
            doTweenPath.tween.OnRewind(onCompleteCallback);
            // Unlike MoveToPresetPosition, this jumps to the path start at once instead of playing
            // back.
            doTweenPath.DORewind();
        }

        public void MoveToStartPosition(TweenCallback onCompleteCallback)
        {
            // Forward play reports through OnComplete, while both backward moves report through
            // OnRewind.
            doTweenPath.tween.OnComplete(onCompleteCallback);
            doTweenPath.DOPlayForward();
        }
    }
}
