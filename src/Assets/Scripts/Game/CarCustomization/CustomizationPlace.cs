/*
 * Marks the scene spot where a car model is built, shown and rotated for the customization and
 * collection views. It registers with GameController and listens to ViewPathController. When a
 * transition ends at either view, it marks the place open and starts the rotation. When the camera
 * heads elsewhere, it hands the built model back to CarBuilder. CreateCar asks CarBuilder to build
 * a car, and the callback parents the model under this place. ToPreviousPosition returns the
 * camera to a remembered view.
 */
using Assets.Scripts.Game.Configs.Craft;
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Logic;

using Assets.Scripts.UI.Components.Collection;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.Game.CarCustomization
{
    public class CustomizationPlace : MonoBehaviour
    {
        [SerializeField] GameObject placeHolder;

        /// <summary>
        /// The view that ToPreviousPosition returns to.
        /// </summary>
        ViewPathType lastStartPoint;
        /// <summary>
        /// True while the camera rests at the customization or collection view.
        /// </summary>
        bool isOpenPlace;
        GameObject carModel;
        [SerializeField] GameObject carPosition;
        /// <summary>
        /// True when carModel must be removed by Destroy.
        /// </summary>
        bool createdModel = false;
        Transform carModelTransform;

        Transform placeTransform;
        public Action OnEndCustomize;

        private ViewPathType currentType;

        private RotationPlace rotationPlace;

        private static CustomizationPlace _instance;

        /// <summary>
        /// GameController.ViewPathController must exist at Awake time; OnDestroy removes both
        /// subscriptions.
        /// </summary>
        void Awake()
        {
            GameController.instance.SetCustomizationPlace(this);

            GameController.ViewPathController.OnTransitionEnd += ViewPathControllerOnOnTransitionEnd;
            GameController.ViewPathController.OnCustomTransitionStart += ViewPathControllerOnOnTransitionStart;

            placeTransform = gameObject.transform;
            rotationPlace = GetComponent<RotationPlace>();
        }

        void OnDestroy()
        {
            GameController.ViewPathController.OnTransitionEnd -= ViewPathControllerOnOnTransitionEnd;
            GameController.ViewPathController.OnCustomTransitionStart -= ViewPathControllerOnOnTransitionStart;
        }

        ViewPathType lastDestinationDestination;
        void ViewPathControllerOnOnTransitionStart(ViewPathType current, ViewPathType destinations)
        {
            // The model is removed when the camera heads anywhere else while the place is open.
            // createdModel stays true until the transition ends.
            if (destinations != ViewPathType.ToCustomizePlace && destinations != ViewPathType.CollectionPlace && isOpenPlace && carModel != null)
            {
                carModel.transform.SetParent(null);
                GameController.CarBuilder.RemoveModel(carModel);
            }

            if (current != ViewPathType.ToCustomizePlace)
            {
                lastStartPoint = current;
            }

            // After this check, lastStartPoint always equals the previous call's destination. For
            // example, Shop1 to ToCustomizePlace and then ToCustomizePlace to CollectionPlace
            // leaves it at ToCustomizePlace.
            if (lastStartPoint != lastDestinationDestination)
            {
                lastStartPoint = lastDestinationDestination;
            }

            lastDestinationDestination = destinations;
        }

        void ViewPathControllerOnOnTransitionEnd(ViewPathType viewPathType)
        {
            currentType = viewPathType;
            // Arriving at either place faces it forward and starts the rotation.
            if (viewPathType == ViewPathType.ToCustomizePlace ||
                viewPathType == ViewPathType.CollectionPlace)
            {
                isOpenPlace = true;
                placeTransform.rotation = Quaternion.Euler(0, 0, 0);
                rotationPlace.StartRotation();
            }
            else if (isOpenPlace)
            {
                // Leaving an open place resets the rotation and both flags.
                rotationPlace.ResetRotation();
                createdModel = false;
                isOpenPlace = false;
            }
        }

        public void ToPreviousPosition()
        {
            if (isOpenPlace)
            {
                // A return target of the customization place itself is replaced with Shop1.
                if (lastStartPoint == ViewPathType.ToCustomizePlace)
                {
                    lastStartPoint = ViewPathType.Shop1;
                }

                // Does nothing unless the place is open.
                GameController.ViewPathController.StartMovement(lastStartPoint, false);
            }
        }

        public void CreateCar(OneCar carData, List<CanCustomizeElement> customizeElements)
        {
            placeHolder.SetActive(false);
            placeTransform.rotation = Quaternion.Euler(0, 0, 0);
            rotationPlace.ResetRotation();
            // Builds with slot -1; the result arrives in CompleteCarCreated.
            GameController.CarBuilder.BuildCar(carData, customizeElements, -1, CompleteCarCreated);
        }

        public void EnablePlaceHolder()
        {
            // Removes any built model before showing the placeholder.
            Destroy();
            placeHolder.SetActive(true);
            placeTransform.rotation = Quaternion.Euler(0, 0, 0);
            rotationPlace.ResetRotation();
        }

        void CompleteCarCreated(GameObject createdCar, int slotId)
        {
            createdModel = true;
            carModel = createdCar;

            carModelTransform = carModel.transform;
            // Parenting under the place makes rotating placeTransform spin the car.
            carModelTransform.SetParent(transform);

            SetStartPositionModel();
        }

        void SetStartPositionModel()
        {
            carModelTransform.position = carPosition.transform.position;
            carModelTransform.rotation = carPosition.transform.rotation;

            // If the camera has not arrived yet, the transition-end handler starts the rotation
            // instead.
            if (currentType == ViewPathType.CollectionPlace || currentType == ViewPathType.ToCustomizePlace)
            {
                rotationPlace.StartRotation();
            }
        }

        public void Destroy()
        {
            // Guarded by createdModel, so each built model is removed only once.
            if (createdModel)
            {
                carModel.transform.SetParent(null);
                GameController.CarBuilder.RemoveModel(carModel);
                createdModel = false;
            }
        }

        public void ResetCustomizationElement(CustomizeElement element, OneCar oneCar)
        {
            // Any other type is ignored.
            switch (element.type)
            {
                case CustomizeType.BodyDetail:
                    GameController.CarBuilder.ResetCustomDetailElements(element, carModel, oneCar);
                    break;
                case CustomizeType.Color:
                    GameController.CarBuilder.ResetColorElement(oneCar, carModel);
                    break;
                case CustomizeType.UniqueTexture:
                    GameController.CarBuilder.ResetUniqueElement(oneCar, carModel);
                    break;

            }
        }

        public void AddCustomizationElement(OneCar oneCar, CustomizeElement element)
        {
            // Fallback body name used when the car has no models.
            string bodyName = "t1carbody1";
            if (oneCar.models != null)
            {
                bodyName = oneCar.models.body;
            }
            GameController.CarBuilder.AddCustomizeElement(element, oneCar.tier, bodyName,  carModel, oneCar);
        }

        void PointerMove(Vector2 deltaPointer)
        {
            // Rotation by pointer is disabled in the collection view and while the place is
            // closed.
            if (isOpenPlace == false || currentType == ViewPathType.CollectionPlace)
            {
                return;
            }

            float scalefaactor = WindowManager.Instance.GetScaleFactor();
            float deltaPosX = deltaPointer.x / scalefaactor;
            float deltaPosY = deltaPointer.y / scalefaactor;

            deltaPosX *= GameController.ConfigManager.GeneralSettings.RotateSensitivity;
            deltaPosY *= GameController.ConfigManager.GeneralSettings.RotateSensitivity;

            float X = placeTransform.rotation.eulerAngles.x;
            float Y = placeTransform.rotation.eulerAngles.y;
            float Z = placeTransform.rotation.eulerAngles.z;
            // Only yaw changes. For example, a delta of 100 px, a scale of 2 and a sensitivity of
            // 0.5 turn the place by 25 degrees.
            placeTransform.rotation = Quaternion.Euler(X, Y + deltaPosX, Z);
        }
    }
}
