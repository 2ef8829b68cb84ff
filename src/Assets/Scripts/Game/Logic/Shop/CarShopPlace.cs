/*
 * Shows the player's car for the selected garage slot on a rotating podium. Awake reads the
 * inventory, builds the first slot's car and subscribes to shop, view-path, proxy and inventory
 * events, and OnDestroy removes the same handlers. ShowCar drops any displayed model, then asks
 * CarBuilder to build the slot's car in the background. One of two load callbacks keeps the model
 * only if its slot is still currentPlace. The flags isCreatedCar, isStartCreatedCar and
 * loadingPlace record whether a model is attached and which slot's build is pending, so repeated
 * requests for one slot start no second build. LateUpdate pins the model to the anchor and applies
 * the PodiumRotator rotations every frame.
 */
namespace Assets.Scripts.Game.Logic.Shop
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.Game.CameraController;
    using Assets.Scripts.Game.Components;
    using Assets.Scripts.Game.UserData;
    using Assets.Scripts.UI.WindowManager;
    using Assets.Scripts.UI.Windows;
    using UnityEngine;

    public class CarShopPlace : MonoBehaviour
    {
        [SerializeField] private GameObject anchor;
        [SerializeField] private List<Collider> colliders;
        private GameObject currentModel;
        private InventoryData carsData;
        private bool isCreatedCar;
        private PodiumRotator rotator;
        private int currentPlace = -1;
        private bool isStartCreatedCar;
        private int loadingPlace = -1;

        /// <summary>
        /// Replaces the anchor and adds the collider without duplicates, creating the list first
        /// when the serialized one is null.
        /// </summary>
        public void SetFields(GameObject anchor, Collider collider)
        {
            this.anchor = anchor;

            if (this.colliders == null)
            {
                this.colliders = new List<Collider>();
                this.colliders.Add(collider);
            }
            else if (!this.colliders.Contains(collider))
            {
                this.colliders.Add(collider);
            }
        }

        private void Awake()
        {
            this.carsData = GameController.UserData.inventoryData;
            // Starts on slot 0, so the first car built is the one in slot 0.
            this.currentPlace = 0;
            // The rotator computes both the podium rotation and the model rotation that
            // SetRotationPosition applies.
            this.rotator = new PodiumRotator(this.anchor.transform, this.transform);
            // The first draw neither shows the platform nor starts the rotation.
            this.ShowCar(false, false);

            GameController.ViewPathController.OnCustomTransitionStart += this.OnCustomTransitionsStart;
            GameController.ViewPathController.OnTransitionEnd += this.OnTransitionEndCallback;
            GameController.ShopCarsController.OnCarChanged += this.OnCarChangedCallback;
            GameController.ProxyController.OnChangeSalonModel += this.ChangeModel;
            GameController.ShopCarsController.OnSellCar += this.OnSellCar;
            GameController.ProxyController.OnRedrawSalonCar += this.OnRedrawSalonCar;
            GameController.UserData.inventoryData.OnAddCar += this.InventoryDataOnOnAddCar;
        }

        /// <summary>
        /// A car added into the slot now on display makes the current model unclickable and hides
        /// the platform.
        /// </summary>
        private void InventoryDataOnOnAddCar(int slotId)
        {
            if (slotId == this.currentPlace)
            {
                this.SetClickableState(false);
                GameController.ProxyController.HideSalonPlatform();
            }
        }

        private void OnDestroy()
        {
            GameController.ViewPathController.OnCustomTransitionStart -= this.OnCustomTransitionsStart;
            GameController.ViewPathController.OnTransitionEnd -= this.OnTransitionEndCallback;
            GameController.ShopCarsController.OnCarChanged -= this.OnCarChangedCallback;
            GameController.ProxyController.OnChangeSalonModel -= this.ChangeModel;
            GameController.ShopCarsController.OnSellCar -= this.OnSellCar;
            GameController.ProxyController.OnRedrawSalonCar -= this.OnRedrawSalonCar;
            GameController.UserData.inventoryData.OnAddCar -= this.InventoryDataOnOnAddCar;
            // Unsubscribing first keeps the global controllers from calling into this object after
            // it is gone.
            this.rotator.Destroy();
        }

        private void OnRedrawSalonCar()
        {
            this.ShowCar(false, true);
        }

        private void OnSellCar()
        {
            this.SetClickableState(false);
            GameController.ProxyController.HideSalonPlatform();
        }

        /// <summary>
        /// Turns the CarClicker on the displayed model on or off. It does nothing when no model is
        /// shown.
        /// </summary>
        private void SetClickableState(bool state)
        {
            if (this.currentModel != null)
            {
                this.currentModel.GetComponent<CarClicker>().enabled = state;
            }
        }

        private void ChangeModel()
        {
            this.ShowCar(true, true);
        }

        private void OnCarChangedCallback(int obj, bool force)
        {
            this.ViewPlace(obj, force);
        }
        /// <summary>
        /// Arriving at Shop1 redraws the car without platform handling and opens the single-car
        /// window. Any other destination resets the rotator and applies its rotation at once.
        /// </summary>
        private void OnTransitionEndCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.Shop1)
            {
                this.ShowCar(false, true);
                WindowManager.Open(WindowId.ShopOneCar);
            }
            else
            {
                this.rotator.Reset();
                this.SetRotationPosition();
            }
        }

        /// <summary>
        /// Entering Shop1 from anywhere but ToCustomizePlace resets the selection to slot 0, both
        /// here and in ShopCarsController.selectedCarNum, so the two stay equal. Coming back from
        /// customization keeps the slot. Leaving Shop1 closes the single-car window.
        /// </summary>
        private void OnCustomTransitionsStart(ViewPathType current, ViewPathType destinations)
        {
            if (destinations == ViewPathType.Shop1)
            {
                if (current != ViewPathType.ToCustomizePlace)
                {
                    this.currentPlace = 0;
                    GameController.ShopCarsController.selectedCarNum = 0;
                }

                this.ShowCar(false, true);
            }
            else if (current == ViewPathType.Shop1)
            {
                WindowManager.Instance.Close(WindowId.ShopOneCar);
            }
        }

        /// <summary>
        /// Switches the slot without building a model. ShowCar is reached later through
        /// ChangeModel, OnRedrawSalonCar or the transition callbacks. A repeated slot is ignored
        /// unless force is set. When both the old slot and the new slot are empty, currentPlace
        /// stays unchanged.
        /// </summary>
        public void ViewPlace(int num, bool force = false)
        {
            if (this.currentPlace == num && !force)
            {
                return;
            }

            OneReadyCar oldCar = this.carsData.GetCarByPlace(this.currentPlace);
            OneReadyCar car = this.carsData.GetCarByPlace(num);

            if (oldCar == null && car == null)
            {
                return;
            }

            this.SetClickableState(false);
            this.currentPlace = num;

            GameController.ProxyController.HideSalonPlatform();
        }

        /// <summary>
        /// isMovePlatform decides whether a leftover model is removed through CarBuilder, whether
        /// the platform is shown and which load callback is used. isRotate starts the podium
        /// rotation.
        /// </summary>
        private void ShowCar(bool isMovePlatform = true, bool isRotate = true)
        {
            OneReadyCar car = this.carsData.GetCarByPlace(this.currentPlace);
            
            this.rotator.Reset();
            this.SetRotationPosition();
            this.SetClickableState(false);

            // An attached model is always removed, whatever isMovePlatform is.
            if (this.isCreatedCar)
            {
                GameController.CarBuilder.RemoveModel(this.currentModel);
                this.isCreatedCar = false;
                this.currentModel = null;
            }

            // A model reference held without isCreatedCar is removed only when isMovePlatform is
            // true. Otherwise the reference is just dropped.
            if (this.currentModel != null)
            {
                if (isMovePlatform)
                {
                    GameController.CarBuilder.RemoveModel(this.currentModel);
                }

                this.isCreatedCar = false;
                this.currentModel = null;
            }

            // An empty slot has nothing to build, so only the platform may be shown.
            if (car == null)
            {
                if (isMovePlatform)
                {
                    GameController.ProxyController.ShowSalonPlatform();
                }

                return;
            }

            if (isRotate)
            {
                this.rotator.StartRotate();
            }

            // At this point isCreatedCar is false and car is not null. A build starts unless one
            // for this same slot is still pending. For example, two requests for slot 2 before its
            // callback give one build. Switching to slot 3 while slot 2 is pending starts a second
            // build, and slot 2's model is discarded when it arrives.
            if (!this.isCreatedCar && car != null && (!this.isStartCreatedCar || this.loadingPlace != this.currentPlace))
            {
                this.isStartCreatedCar = true;
                this.loadingPlace = this.currentPlace;

                if (isMovePlatform)
                {
                    GameController.CarBuilder.BuildCar(
                    car.data,
                    car.applyedElemets,
                    this.currentPlace,
                    this.OnCarLoadedCallback);
                }
                else
                {
                    GameController.CarBuilder.BuildCar(
                    car.data,
                    car.applyedElemets,
                    this.currentPlace,
                    this.OnCarLoadedCallbackNoMove);
                }
            }
        }

        /// <summary>
        /// The pending flag is cleared only when the arriving model is for the slot requested last.
        /// A model for a slot no longer shown, or one arriving while a model is already attached,
        /// goes back to CarBuilder. This variant copies the anchor's world rotation, while
        /// OnCarLoadedCallback copies its local rotation.
        /// </summary>
        private void OnCarLoadedCallbackNoMove(GameObject obj, int slotId)
        {
            this.isStartCreatedCar = this.isStartCreatedCar && slotId != this.loadingPlace;
            if (slotId != this.currentPlace || this.isCreatedCar)
            {
                GameController.CarBuilder.RemoveModel(obj);
                return;
            }

            this.currentModel = obj;
            this.currentModel.transform.position = this.anchor.transform.position;
            this.currentModel.transform.rotation = this.anchor.transform.rotation;
            this.SetClickableState(true);
            this.isCreatedCar = true;
            this.isStartCreatedCar = false;
        }

        private void OnCarLoadedCallback(GameObject obj, int slotId)
        {
            this.isStartCreatedCar = this.isStartCreatedCar && slotId != this.loadingPlace;
            // The platform is shown even when the arriving model is then discarded.
            GameController.ProxyController.ShowSalonPlatform();

            if (slotId != this.currentPlace || this.isCreatedCar)
            {
                GameController.CarBuilder.RemoveModel(obj);
                return;
            }

            this.currentModel = obj;
            this.currentModel.transform.position = this.anchor.transform.position;
            this.currentModel.transform.localRotation = this.anchor.transform.localRotation;
            this.SetClickableState(true);
            this.isCreatedCar = true;
            this.isStartCreatedCar = false;
        }

        /// <summary>
        /// Runs after all Update calls each frame, so the anchor's position wins over any other
        /// movement of the model. SetRotationPosition then sets the model's local rotation to the
        /// rotator's value.
        /// </summary>
        private void LateUpdate()
        {
            // Карман машины всегда прилегает к месту — иначе она ползет
            if (this.currentModel != null)
            {
                this.currentModel.transform.position = this.anchor.transform.position;
                this.currentModel.transform.localRotation = this.anchor.transform.localRotation;
            }

            this.SetRotationPosition();
        }

        private void SetRotationPosition()
        {
            if (this.currentModel != null)
            {
                // The model's local rotation comes from the rotator, and this object's own
                // rotation turns the podium.
                this.currentModel.transform.localRotation = this.rotator.AncorRotation;
            }

            this.transform.localRotation = this.rotator.PodiumRotation;
        }

        public GameObject CurrentModel
        {
            get
            {
                return this.currentModel;
            }
        }

        public int CurrentPlace
        {
            get
            {
                return this.currentPlace;
            }
        }
    }
}
