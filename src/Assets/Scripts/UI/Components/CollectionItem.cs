/*
 * Represents one car cell in the collection grid. FillItem shows a question mark for a car the
 * player lacks, or shows its icon, with a "new" background and label when user data marks it as
 * new. Clicks arrive through a PointerClickListener added at runtime and call Select, which
 * highlights the cell and reports its id and car through OnSelect. SelectFromFill does the same
 * through OnSelectFromFill. FillItem must run before IsNewCar or IsCanSelectCar, since it stores
 * the car and the user collection data they read.
 */
using System;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class CollectionItem : MonoBehaviour 
    {
        [SerializeField] private Image back;
        
        [SerializeField, Tooltip("sprites from back: 0 - base, 1 - new, 2 - select")] 
        private Sprite[] backSprites;
        [SerializeField, Tooltip("car icon")] private Image carIcon;
        
        [SerializeField] private GameObject newLabel;
        [SerializeField] private GameObject questionLabel;
        
        private CollectionsData _collectionData;
        
        public event Action<int, OneCar> OnSelect ;
        public event Action<int, OneCar> OnSelectFromFill ;

        private PointerClickListener _clickListener;
        private int itemId;
        private bool isSelect;

        private OneCar currentCar;

        void OnEnable()
        {
            // The null check stops the listener from being added and subscribed again each time
            // the object is re-enabled.
            if (_clickListener == null)
            {
                _clickListener = gameObject.AddComponent<PointerClickListener>();
                _clickListener.onClick += OnClick;
            }
        }

        void OnDestroy()
        {
            if (_clickListener != null)
            {
                _clickListener.onClick -= OnClick;
            }
        }

        public void SetId(int itemId)
        {
            this.itemId = itemId;
        }
        
        private void OnClick()
        {
            Select();
        }

        /// <summary>
        /// If backSprites is missing, the background is left unchanged silently; if the array is
        /// too short for the index, an error is logged instead.
        /// </summary>
        private void SetBaseBack()
        {
            if (backSprites != null)
            {
                if (backSprites.Length > 0)
                {
                    back.sprite = backSprites[0];
                }
                else
                {
                    Debug.LogError("back sprite from base state not found");
                }
            }
        }

        private void SetNewBack()
        {
            if (backSprites != null)
            {
                if (backSprites.Length > 1)
                {
                    back.sprite = backSprites[1];
                }
                else
                {
                    Debug.LogError("back sprite from new state not found");
                }
            }
        }

        private void SetSelectBack()
        {
            if (backSprites != null)
            {
                if (backSprites.Length > 2)
                {
                    back.sprite = backSprites[2];
                }
                else
                {
                    Debug.LogError("back sprite from select state not found");
                }
            }
        }

        /// <summary>
        /// Looks the car up in the craft config by id and takes its icon from IconsManager. An
        /// unknown id logs an error and keeps the old sprite.
        /// </summary>
        private void SetCarIcon(int carId)
        {
            var car = GameController.ConfigManager.CarCraftConfig.GetCarByID(carId);
            if (car != null)
            {
                carIcon.sprite = GameController.IconsManager.GetIcon(car.GetIcon());
            }
            else
            {
                Debug.LogErrorFormat("car from id {0} not found", carId);
            }
        }

        private void EnableNewLabel(bool enable)
        {
            newLabel.SetActive(enable);
        }

        private void EnableQuestion(bool enable)
        {
            questionLabel.SetActive(enable);
        }
        
        private void EnableIcon(bool enable)
        {
            carIcon.gameObject.SetActive(enable);
        }
        
        public void FillItem(OneCar car)
        {
            currentCar = car;
            _collectionData = GameController.UserData.collections;
            // The icon is assigned even for a car the player does not own; it is only hidden
            // below.
            SetCarIcon(car.ID);
            if (!_collectionData.ExistCar(car.ID))
            {
                SetBaseBack();
                EnableIcon(false);
                EnableNewLabel(false);
                EnableQuestion(true);
                
            }
            else
            {
                EnableQuestion(false);
                EnableIcon(true);
                // An owned car uses the "new" background and label only while user data flags it
                // as new.
                if (_collectionData.IsNewCar(car.ID))
                {
                    SetNewBack();
                    EnableNewLabel(true);
                }
                else
                {
                    SetBaseBack();
                    EnableNewLabel(false);
                }
            }
        }

        /// <summary>
        /// Both clicks and CheckSelectCars end here, so the panel learns of each selection through
        /// OnSelect.
        /// </summary>
        public void Select()
        {
            isSelect = true;
            SetSelectBack();
            OnSelect.SafeInvoke(itemId, currentCar);
        }

        public void SelectFromFill()
        {
            isSelect = true;
            SetSelectBack();
            OnSelectFromFill.SafeInvoke(itemId, currentCar);
        }

        /// <summary>
        /// Restores the base background even if the car was shown as new.
        /// </summary>
        public void Deselect()
        {
            SetBaseBack();
            isSelect = false;
        }

        public bool IsNewCar()
        {
            return _collectionData.IsNewCar(currentCar.ID);
        }

        /// <summary>
        /// A cell can be selected automatically only when the player owns its car.
        /// </summary>
        public bool IsCanSelectCar()
        {
            return _collectionData.ExistCar(currentCar.ID);
        }
        
        public bool IsSelect => isSelect;
    }
}
