/*
 * Drives the crafting podium: it listens to craft, input, camera-path and proxy events, tracks
 * which craft slot is on show, and keeps the podium view, the progress sound and the built car
 * model in step with that slot's saved craft data. Most handlers need carCraftView and rotator,
 * which exist only after OnLoadLocationView runs FindView, even though the subscriptions are made
 * in Awake. SetCarModel is the central step: it removes the old model, then either shows the
 * placeholder for an unfinished craft or asks the car builder for a finished one. The load
 * callbacks accept a built model only if it still matches the current slot, and LateUpdate then
 * pins the model to the start point and copies the rotator's rotations every frame.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Craft;
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.UI.BubbleManager;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.Logic
{
    class CarCraftPlace : MonoBehaviour
    {
        public static bool NEED_DRAW_INPUT = false;
      

        /// <summary>
        /// Copied from the view's tap colliders in FindView; a tap counts for this place only when
        /// its collider is in this list.
        /// </summary>
        private List<Collider> tapAreaColliders;
        private Transform startCarPosition;


        private GameObject carModel;
        private OneCar currentCar;

        private CarCraftData data;

        /// <summary>
        /// Index into data.craftData for the slot currently on the podium. It is reset to 0 on
        /// location load and on entering the crafting path from anywhere but the customize place,
        /// and in both cases it is mirrored to CarCraftController.CurrentPlaceId.
        /// </summary>
        int slotID;

        private CarCraftBubbleData bubbleData;
        
        /// <summary>
        /// True while carModel holds a built model, which must be handed back to
        /// CarBuilder.RemoveModel before another one is placed.
        /// </summary>
        private bool createdModel = false;

        /// <summary>
        /// Together with loadingSlot, marks a build request still in flight and the slot it was
        /// made for, so SetCarModel does not ask twice for the same slot.
        /// </summary>
        private bool isStartCreatedModel = false;
        private int loadingSlot = -1;


        private PodiumRotator rotator;

        private CarCraftView carCraftView;

        /// <summary>
        /// ViewPathController events are subscribed later, in OnLoadLocationView. The SetSound call
        /// here reads the saved craft data of slot 0.
        /// </summary>
        private void Awake()
        {
            isStartCreatedModel = false;
            data = GameController.UserData.carCraftData;

            GameController.CarCraftController.OnPlaceRightHudClick += OnPlaceRightHudClickCallback;

            bubbleData = new CarCraftBubbleData();
            GameController.LocationController.OnLoadLocation += OnLoadLocationView;
            GameController.InputController.OnTapOnObject += OnTapOnObjectCallback;
            GameController.ProxyController.OnChangeCraftModel += OnChangeCraftModel;
            GameController.CarCraftController.OnEndCraftCar += OnEndCarCraft;
            GameController.CarCraftController.OnStartCarCraft += StartCarCraftListener;
            GameController.CarCraftController.OnMoveToGarage += OnMoveTogarage;
            GameController.ProxyController.OnTakeCapture += OnOnTakeCapture;
            
            GameController.instance.OnSelectCarFromCraftWindow += OnSelectCarFromCraftWindow;
            GameController.instance.OnPlaySelectedAnimation += OnPlaySelectedAnimation;
            
                
            GameController.instance.OnHidePlaceHolder += OnHidePlaceHolder;
            GameController.instance.OnRotatorReset += InstanceOnOnRotatorReset;
           

            SetSound(false);
        }


        private void InstanceOnOnRotatorReset()
        {
            if (rotator != null)
            {
                rotator.Reset();
            }
        }

        private void OnHidePlaceHolder()
        {
            carCraftView.HidePlaceholder();
            carCraftView.HideCraftAnimation();
        }

        private void OnPlaySelectedAnimation()
        {
            carCraftView.PlaySelectAnimation();
        }

        /// <summary>
        /// i is a car ID looked up in CarCraftConfig, not a slot index. The podium returns to its
        /// start pose and shows that car's placeholder without the craft animation.
        /// </summary>
        private void OnSelectCarFromCraftWindow(int i)
        {
            rotator.Reset();

            SetRotationPosition();

            carCraftView.ShowPlaceholder(GameController.ConfigManager.CarCraftConfig.GetCarByID(i).craftPlaceholder);
            carCraftView.HideCraftAnimation();
        }

        /// <summary>
        /// Replaces the rotator with one anchored at the view's capture position, so later
        /// rotations and resets follow that anchor.
        /// </summary>
        private void OnOnTakeCapture()
        {
            rotator = new PodiumRotator(carCraftView.CapturePosition, carCraftView.transform);
        }

        /// <summary>
        /// Only the slot on the podium has a model here, so moving any other slot to the garage
        /// leaves the model alone.
        /// </summary>
        private void OnMoveTogarage(int slotId)
        {
            if (slotId == slotID)
            {
                if (createdModel == true)
                {
                    GameController.CarBuilder.RemoveModel(carModel);
                    createdModel = false;
                }
            }
        }

        /// <summary>
        /// The placeholder and animation appear only for the podium slot, but the sound is
        /// refreshed for any slot, always using the podium slot's data.
        /// </summary>
        private void StartCarCraftListener(int slotId)
        {
            if (slotID == slotId)
            {
                OneCar c = GameController.ConfigManager.CarCraftConfig.GetCarByID(data.craftData[slotID].carID);

                if (c != null)
                {
                    carCraftView.ShowPlaceholder(c.craftPlaceholder);
                    carCraftView.ShowCraftAnimation();
                }
            }

            SetSound(false);
        }

        /// <summary>
        /// Any finished transition except one to ToCrafting2 puts the podium back to its start pose
        /// and re-evaluates the progress sound.
        /// </summary>
        private void ViewPathControllerOnOnTransitionEnd(ViewPathType viewPathType)
        {
            if (viewPathType != ViewPathType.ToCrafting2)
            {
                rotator.Reset();

                SetRotationPosition();

                SetSound(false);
            }
        }

        /// <summary>
        /// Passing true to SetSound plays the finish sound whenever the podium slot is not in
        /// progress, even when the slot that finished is a different one.
        /// </summary>
        private void OnEndCarCraft(int slot)
        {
            if (slot == slotID)
            {
                carCraftView.HidePlaceholder();
                carCraftView.HideCraftAnimation();

                // Rebuilds the now finished car without showing the platform, with rotation on and
                // the placeholder hidden.
                SetCarModel(false, true, true);
            }

            SetSound(true);
        }

        /// <summary>
        /// Entering ToCrafting2 from anywhere but ToCustomizePlace returns to slot 0. Coming back
        /// from customization keeps the slot the player had.
        /// </summary>
        private void OnCustomTransitionsStart(ViewPathType current, ViewPathType destinations)
        {
            if (destinations == ViewPathType.ToCrafting2)
            {
                if (current != ViewPathType.ToCustomizePlace)
                {
                    carCraftView.HidePlaceholder();
                    carCraftView.HideCraftAnimation();
                    slotID = 0;

                    GameController.CarCraftController.CurrentPlaceId = 0;
                }

                rotator.Reset();
                SetRotationPosition();
                // Rebuilds without showing the platform but with rotation enabled.
                SetCarModel(false, true);
            }
        }

        /// <summary>
        /// The craft window opens only for taps on this place's colliders, and only while the
        /// podium slot is free.
        /// </summary>
        private void OnTapOnObjectCallback(Collider arg1, bool arg2)
        {
            if (tapAreaColliders.Contains(arg1))
            {
                if (GameController.CarCraftController.IsSlotFree(slotID))
                {
                    WindowManager.Open(WindowId.CarCraft);
                }
            }
        }
        /// <summary>
        /// Runs after a location loads. FindView must come first because the ViewPathController
        /// handlers use carCraftView and rotator.
        /// </summary>
        private void OnLoadLocationView()
        {
            FindView();
            GameController.ViewPathController.OnCustomTransitionStart += OnCustomTransitionsStart;
            GameController.ViewPathController.OnTransitionEnd += ViewPathControllerOnOnTransitionEnd;
        }

        private void FindView()
        {
            GameObject targetView = GameObject.FindWithTag(Constants.Tags.CAR_CRAFT_PLACE);

            carCraftView = targetView.GetComponent<CarCraftView>();

            carCraftView.HidePlaceholder();
            carCraftView.HideCraftAnimation();


            tapAreaColliders = new List<Collider>(carCraftView.TapColliders);
            startCarPosition = carCraftView.StartPoint;
            
            slotID = 0;

            GameController.CarCraftController.CurrentPlaceId = 0;

            // The rotator pivots around the start point and turns the view's transform; the
            // SetCarModel call below needs it to exist already.
            rotator = new PodiumRotator(startCarPosition, carCraftView.transform);

           
            
            // Initial model for slot 0, with no platform display and no rotation.
            SetCarModel(false, false);
        }


        private void OnDestroy()
        {
            GameController.LocationController.OnLoadLocation -= OnLoadLocationView;
            GameController.InputController.OnTapOnObject -= OnTapOnObjectCallback;
            GameController.CarCraftController.OnPlaceRightHudClick -= OnPlaceRightHudClickCallback;
            GameController.ViewPathController.OnCustomTransitionStart -= OnCustomTransitionsStart;
            GameController.ProxyController.OnChangeCraftModel -= OnChangeCraftModel;
            GameController.CarCraftController.OnEndCraftCar -= OnEndCarCraft;
            GameController.ViewPathController.OnTransitionEnd -= ViewPathControllerOnOnTransitionEnd;


            GameController.CarCraftController.OnStartCarCraft -= StartCarCraftListener;
            GameController.CarCraftController.OnMoveToGarage -= OnMoveTogarage;
            GameController.ProxyController.OnTakeCapture -= OnOnTakeCapture;
            
            GameController.instance.OnSelectCarFromCraftWindow -= OnSelectCarFromCraftWindow;
            GameController.instance.OnPlaySelectedAnimation -= OnPlaySelectedAnimation;
            GameController.instance.OnHidePlaceHolder -= OnHidePlaceHolder;
            
            GameController.instance.OnRotatorReset -= InstanceOnOnRotatorReset;

            if (rotator != null)
            {
                rotator.Destroy();
            }
        }
        
        

	
        /// <summary>
        /// Rebuilds the podium slot's model with platform, rotation and hidden placeholder, then
        /// publishes the slot ID through the bubble data.
        /// </summary>
        void OnChangeCraftModel()
        {
            SetCarModel(true, true, true);
            bubbleData.ChangeSlotID(slotID);
        }


        /// <summary>
        /// isMovePlatform chooses whether the craft platform is shown, either directly or through
        /// OnCarLoadedCallback once the model arrives. isRotate starts the podium spin for a
        /// finished car. isHidePlaceholder clears the placeholder before the craft-state checks.
        /// </summary>
        private void SetCarModel(bool isMovePlatform = true, bool isRotate = true, bool isHidePlaceholder = false)
        {
            SetSound(false);
            if (createdModel == true)
            {
                GameController.CarBuilder.RemoveModel(carModel);
                createdModel = false;
            }

            rotator.Reset();
            SetRotationPosition();

            currentCar = GameController.ConfigManager.CarCraftConfig.GetCarByID(data.craftData[slotID].carID);
            
            
            
            // No car config for the slot means an empty slot, so nothing is built.
            if (currentCar == null)
            {
                if (isMovePlatform)
                {
                    carCraftView.HidePlaceholder();
                    carCraftView.HideCraftAnimation();
                    GameController.ProxyController.ShowCraftPlatform();
                }

                return;
            }

            // For an unfinished craft, the only effect of this block is showing the platform; the
            // later incomplete-craft check shows the placeholder again and returns either way.
            if (data.craftData[slotID].carID != -1 && data.craftData[slotID].isCompleteCraft == false)
            {
                carCraftView.ShowPlaceholder(currentCar.craftPlaceholder);
                carCraftView.ShowCraftAnimation();


                rotator.Reset();
                SetRotationPosition();

                if (isMovePlatform)
                    GameController.ProxyController.ShowCraftPlatform();
            }

            // For an unfinished craft, the next block undoes this hide, so isHidePlaceholder only
            // matters for finished cars.
            if (isHidePlaceholder)
            {
                carCraftView.HidePlaceholder();
                carCraftView.HideCraftAnimation();
            }
            
            
            if (data.craftData[slotID].isCompleteCraft == false)
            {
                carCraftView.ShowPlaceholder(currentCar.craftPlaceholder);
                carCraftView.ShowCraftAnimation();


                rotator.Reset();
                SetRotationPosition();
                return;
            }

            carCraftView.HidePlaceholder();
            carCraftView.HideCraftAnimation();

            if (isRotate)
            {
                rotator.StartRotate();
            }


            // Skips a second request while a build for this same slot is still pending. A pending
            // build for another slot does not block a new one.
            if (isStartCreatedModel && loadingSlot == slotID)
                return;

            isStartCreatedModel = true;
            loadingSlot = slotID;

            // Both callbacks place the model at the start point; only the first also shows the
            // craft platform.
            if (isMovePlatform)
                GameController.CarBuilder.BuildCar(currentCar, data.craftData[slotID].applyedElemets, slotID, OnCarLoadedCallback);
            else
                GameController.CarBuilder.BuildCar(currentCar, data.craftData[slotID].applyedElemets, slotID, OnCarLoadedCallbackNoMovePlatform);
        }

        /// <summary>
        /// The progress sound plays while the podium slot holds an unfinished craft (carID not -1).
        /// Otherwise the sound is stopped, and end adds the finish sound.
        /// </summary>
        private void SetSound(bool end = false)
        {
            if (data.craftData[slotID] != null && (data.craftData[slotID].carID != -1 && data.craftData[slotID].isCompleteCraft == false))
            {
                SoundsController.instance.PlaySound(SoundEvent.carCraftProgress);
            }
            else
            {
                SoundsController.instance.StopSound(SoundEvent.carCraftProgress);
                if (end)
                    SoundsController.instance.PlaySound(SoundEvent.carCraftFinish);
            }
            
       
        }

        /// <summary>
        /// A result for a slot the podium has left, or one arriving after a model is already
        /// placed, is handed back to the builder. The pending flag is cleared only when the
        /// discarded result belongs to loadingSlot. For example, a slot 0 build still loading when
        /// the player switches to slot 1 (loadingSlot is now 1) is dropped on arrival, while slot
        /// 1's request stays marked pending.
        /// </summary>
        private void OnCarLoadedCallback(GameObject obj, int slotId)
        {
            if (slotId != slotID || createdModel)
            {
                GameController.CarBuilder.RemoveModel(obj);
                isStartCreatedModel = isStartCreatedModel && slotId != loadingSlot;
                return;
            }

            GameController.ProxyController.ShowCraftPlatform();
            carModel = obj;
            carModel.transform.position = startCarPosition.transform.position;
            carModel.transform.localRotation = startCarPosition.transform.rotation;
            createdModel = true;
            isStartCreatedModel = false;
        }

        /// <summary>
        /// Same acceptance rules as OnCarLoadedCallback, but without showing the craft platform.
        /// </summary>
        private void OnCarLoadedCallbackNoMovePlatform(GameObject obj, int slotId)
        {
            if (slotId != slotID || createdModel)
            {
                GameController.CarBuilder.RemoveModel(obj);
                isStartCreatedModel = isStartCreatedModel && slotId != loadingSlot;
                return;
            }

            carModel = obj;
            carModel.transform.position = startCarPosition.transform.position;
            carModel.transform.localRotation = startCarPosition.transform.rotation;
            createdModel = true;
            isStartCreatedModel = false;
        }


        /// <summary>
        /// The switch is ignored when both the current and the target slot are empty (carID -1), or
        /// when the target is already shown. Only the platform, the slot index and the sound change
        /// here: the old model is not removed and no new one is built.
        /// </summary>
        private void OnPlaceRightHudClickCallback(int newSlotID)
        {
            int currentCarID = data.craftData[slotID].carID;
            int newCarID = data.craftData[newSlotID].carID;

            if (currentCarID == -1 && newCarID == -1)
            {
                return;
            }

            if (newSlotID == slotID)
            {
                return;
            }

            GameController.ProxyController.HideCraftPlatform();
            slotID = newSlotID;
            SetSound();
        }


        /// <summary>
        /// Runs after Update, so the model follows the start point and the rotator's current angles
        /// every frame.
        /// </summary>
        void LateUpdate()
        {
            if (createdModel)
            {
                carModel.transform.position = startCarPosition.position;
                SetRotationPosition();
            }
        }

        /// <summary>
        /// The car takes the rotator's anchor rotation and the podium view takes its podium
        /// rotation; each is skipped if not yet present.
        /// </summary>
        void SetRotationPosition()
        {
            if (carModel != null)
                carModel.transform.localRotation = rotator.AncorRotation;

            if (carCraftView != null)
                carCraftView.transform.localRotation = rotator.PodiumRotation;
        }
    }


    /// <summary>
    /// Bubble payload carrying the podium slot ID; ChangeSlotID stores the new ID before raising
    /// OnSlotIDChanged.
    /// </summary>
    class CarCraftBubbleData : BubbleData
    {
        public int slotID;

        public event Action OnSlotIDChanged;

        public void ChangeSlotID(int newSlotID)
        {
            slotID = newSlotID;
            OnSlotIDChanged.SafeInvoke();
        }
    }
}
