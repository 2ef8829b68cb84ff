/*
 * One cell of the collection grid. Init resets every visual state, then chooses a locked, new or
 * normal look from the car's tier compared with the available tier grade and from the user's
 * collection record. Clicks on unlocked cells mark a new car as viewed and raise GoToPreview with
 * the car ID, which CollectionGrid forwards. isLock is recomputed on every Init, so a reused cell
 * takes its click behaviour from the latest car.
 */
using System;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Collection
{
    public class CollectionGridItem : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private GameObject lockBack;
        [SerializeField] private GameObject newBack;
        [SerializeField] private GameObject normalBack;
        [SerializeField] private Color lockNumberColor;
        [SerializeField] private Color normalNumberColor;
        [SerializeField] private Color newNumberColor;
        [SerializeField] private UILocale numberLabel;
        [SerializeField] private GameObject newLabel;
        [SerializeField] private GameObject LockImage;
        [SerializeField] private Image carIcon;
        [SerializeField] private Color grayScaleColor;
        [SerializeField] private Color normalImageColor;
        
        /// <summary>
        /// Overall number shown on the cell, passed in by the grid.
        /// </summary>
        private int position;
        
        private OneCar carData;
        private CarCollectionData carCollectionData;

        private bool isLock;

        public event Action<int> GoToPreview;

        public void Init(OneCar carData, int position)
        {
            isLock = false;;

            this.position = position;
            numberLabel.SetParams(this.position);
            
            this.carData = carData;

            // Null when the user has no collection record for this car, and this forces the locked
            // look below.
            this.carCollectionData = GameController.UserData.collections.GetCar(carData.ID);

            // Despite its name, this holds a tier grade, compared with carData.tier.
            int lastCarId = GameController.UserData.carCraftData.currentAvailableTierGrade;

            //стейты
            lockBack.SetActive(false);
            newBack.SetActive(false);
            normalBack.SetActive(false);
            LockImage.SetActive(false);
            newLabel.SetActive(false);           

            // The icon colour is reset to normal before the lock check may grey it.
            carIcon.sprite = GameController.IconsManager.GetIcon(carData.GetIcon());
            carIcon.color = normalImageColor;

            // For example, with available grade 2, a tier 3 car is locked even if a record exists.
            if (carData.tier > lastCarId || carCollectionData == null)
            {
                isLock = true;
                lockBack.SetActive(true);
                numberLabel.CachedText.color = lockNumberColor;
                carIcon.color = grayScaleColor;
                LockImage.SetActive(true);
            }

            // These checks run after and independently of the lock block. A record with a too-high
            // tier therefore also gets the new or normal background, and its number colour is
            // overwritten while the icon stays grey.
            if (carCollectionData != null && carCollectionData.isNew)
            {
                newBack.SetActive(true);
                newLabel.SetActive(true);
                numberLabel.CachedText.color = newNumberColor;
            }

            if (carCollectionData != null && !carCollectionData.isNew)
            {
                normalBack.SetActive(true);
                numberLabel.CachedText.color = normalNumberColor;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Locked cells ignore clicks.
            if (!isLock)
            {
                if (carCollectionData != null && carCollectionData.isNew)
                {
                    // Only the stored flag changes here. The cell keeps its new look until its
                    // next Init.
                    GameController.UserData.collections.MarkCarIsView(carData.ID);
                }
                GoToPreview.SafeInvoke(carData.ID);
            }
        }
    }
}
