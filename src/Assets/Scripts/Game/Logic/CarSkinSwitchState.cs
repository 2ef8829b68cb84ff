/*
 * Turns taps on a car into a move to the customization view, based on where the camera is. Init
 * must be called first: it subscribes OnTap to the input controller, tags the object, and adds a
 * BoxCollider if none is there. OnTap acts only when the tapped collider is this object's own and
 * the camera is not already at customization or collection. At the crafting view it needs a placed
 * car whose craft time has passed. At the shop view the car must not be in a race. Each of these
 * paths logs an analytics event and calls the proxy before the camera move. OnDisable and
 * OnDestroy unsubscribe, and enabling again does not subscribe again unless Init runs again.
 */
using UnityEngine;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using GameAnalyticsSDK;

namespace Assets.Scripts.Game.Logic
{
    class CarClicker : MonoBehaviour
    {
        public CarClicker()
        {

        }

        public void Init()
        {
            // Not guarded against running twice, so a second Init call would add a second handler.
            GameController.InputController.OnTapOnObject += OnTap;

            tag = Constants.Tags.CarOnCraftPlace;

            targetCollider = GetComponent<BoxCollider>();

            if (targetCollider == null)
            {
                targetCollider = gameObject.AddComponent<BoxCollider>();
            }
        }

        private void OnTap(Collider arg1, bool arg2)
        {
            // Taps on other colliders are ignored, so many CarClicker objects can share the same
            // input event.
            if (arg1 == targetCollider)
            {
                var currCameraPosition = GameController.ViewPathController.GetCurrentViewPathType();
                if (currCameraPosition != CameraController.ViewPathType.ToCustomizePlace && currCameraPosition != CameraController.ViewPathType.CollectionPlace)
                {
                    // At the crafting view, blocks the move while the current place's craft is
                    // still running (targetCraftTime later than now).
                    if (currCameraPosition == CameraController.ViewPathType.ToCrafting2 &&
                        GameController.CarCraftController.GetCraftCar(GameController.CarCraftController.CurrentPlaceId).targetCraftTime > GameController.CurrentUnixTime)
                    {
                        return;
                    }

                    // A carID of -1 means the current crafting place holds no car, so there is
                    // nothing to customize.
                    if (currCameraPosition == CameraController.ViewPathType.ToCrafting2 &&
                        GameController.CarCraftController.GetCraftCar(GameController.CarCraftController.CurrentPlaceId).carID == -1)
                    {
                        return;
                    }

                    if (currCameraPosition == CameraController.ViewPathType.ToCrafting2)
                    {
                        GAHelper.Instance.DesignEvent("OpenCustomization", "CraftPlace");
                        GameController.ProxyController.CraftCustomize();
                    }


                    if (currCameraPosition == CameraController.ViewPathType.Shop1)
                    {
                        // At the shop view, the selected car is looked up by its place number; a
                        // car that is in a race cannot be customized.
                        var car = GameController.UserData.inventoryData.GetCarByPlace(GameController.ShopCarsController.selectedCarNum);
                        if (car.isInRace)
                        {
                            return;
                        }
                    }

                    if (currCameraPosition == CameraController.ViewPathType.Shop1)
                    {
                        GAHelper.Instance.DesignEvent("OpenCustomization", "Shop");
                        GameController.ProxyController.SalonCustomizeClick();
                    }

                    // Also reached from views other than crafting and shop, which move to
                    // customization without an event or proxy call.
                    GameController.instance.ToCustomiztionPlace();
                }
            }
        }

        private void OnDisable()
        {
            GameController.InputController.OnTapOnObject -= OnTap;
        }

        private void OnDestroy()
        {
            GameController.InputController.OnTapOnObject -= OnTap;
        }

        /// <summary>
        /// The collider that taps are compared against; Init sets it.
        /// </summary>
        private BoxCollider targetCollider;
    }
}
