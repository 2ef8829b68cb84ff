/*
 * Displays one row of the collection grid, filled from TmpCollectionData as a tier header, a set
 * of car cells or an empty placeholder. The car cells are the CollectionItem children of
 * listContainer, wired up in Awake. Their selection events become OnDrawCar carrying this panel's
 * plate id, which SetId must assign. When a cell is clicked, the first other highlighted cell is
 * deselected, and CheckSelectCars picks a cell to select automatically.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components.Collection;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    using WindowManager = Assets.Scripts.UI.WindowManager.WindowManager;

    public class CollectionGridPanel : MonoBehaviour
    {
        [SerializeField] private GameObject listContainer;
        [SerializeField] private Image tierImage; 
        [SerializeField] private Sprite[] tierSprites;

        private List<CollectionItem> listItems;
        
        public event Action<int, OneCar> OnDrawCar;
        private TmpCollectionData _gridData;
        private int plateId;
        public int PlateId => plateId;

        [SerializeField] private GameObject[] classIcons;
        [SerializeField] private Image carTierIcon;

        [SerializeField] private CanvasGroup _emptyGroup;

        void Awake()
        {
            // Cells are taken in hierarchy order and get their index as id, so cars[i] in
            // FillCarsContainer goes to the i-th child. The 6 is only the initial capacity.
            listItems = new List<CollectionItem>(6);
            int index = 0;
            foreach (Transform item in listContainer.transform)
            {
                listItems.Add(item.GetComponent<CollectionItem>());
                listItems[index].SetId(index);
                listItems[index].OnSelect += OnSelectItem;
                listItems[index].OnSelectFromFill += OnSelectFromFill;
                index++;
            }
        }

        UnityEngine.UI.LayoutElement layoutElement;
        /// <summary>
        /// The preferred width is the canvas width but never below 1080: a width of 900 gives 1080
        /// and 1200 gives 1200.
        /// </summary>
        void Start()
        {
            layoutElement = GetComponent<UnityEngine.UI.LayoutElement>();
            var canvasRect = WindowManager.Instance.CanvasTransform();
            if (canvasRect.rect.width >= 1080)
            {
                layoutElement.preferredWidth = canvasRect.rect.width;
            }
            else
            {
                layoutElement.preferredWidth = 1080;
            }
        }

        void OnDestroy()
        {
            for (int i = 0; i < listItems.Count; i++)
            {
                listItems[i].OnSelect -= OnSelectItem;
                listItems[i].OnSelectFromFill -= OnSelectFromFill;
            }
        }

        /// <summary>
        /// A selection made during fill passes the car on without deselecting the other cells.
        /// </summary>
        private void OnSelectFromFill(int i, OneCar oneCar)
        {
            OnDrawCar.SafeInvoke(plateId, oneCar);
        }

        private void OnSelectItem(int index, OneCar car)
        {
            // Clears only the first other highlighted cell it finds, then stops.
            for (int i = 0; i < listItems.Count; i++)
            {
                if (i != index)
                {
                    if (listItems[i].IsSelect)
                    {
                        listItems[i].Deselect();
                        break;
                    }
                }
            }
            
            OnDrawCar.SafeInvoke(plateId, car);
        }

        public void SetId(int plateId)
        {
            this.plateId = plateId;
        }

        /// <summary>
        /// isTier takes precedence over isEmpty, and cars is read only when neither flag selects
        /// another layout.
        /// </summary>
        public void Fill(TmpCollectionData data)
        {
            _gridData = data;
            if (data.isTier)
            {
                FillTierContainer();
            }
            else if (!data.isEmpty)
            {
                FillCarsContainer();
            }
            else
            {
                FillEmptyContainer();
            }
        }

        /// <summary>
        /// An empty row hides the car cells and fades out the _emptyGroup content through alpha,
        /// while the tier image object stays active.
        /// </summary>
        private void FillEmptyContainer()
        {
            _emptyGroup.alpha = 0;
            listContainer.SetActive(false);
            tierImage.gameObject.SetActive(true);
        }

        private void FillTierContainer()
        {
            _emptyGroup.alpha = 1;
            listContainer.SetActive(false);
            tierImage.gameObject.SetActive(true);
            
            // tier is 1-based, so tier 2 uses sprite and class icon index 1. A tier outside 1..3
            // hides every class icon and leaves the carTierIcon sprite as it was.
            for (int i = 0; i < 3; i++)
            {
                if (i == _gridData.tier -1)
                {
                    carTierIcon.sprite = tierSprites[i];
                    carTierIcon.SetNativeSize();
                    classIcons[i].SetActive(true);
                }
                else
                {
                     classIcons[i].SetActive(false);   
                }
            }
        }
        
        private void FillCarsContainer()
        {
            _emptyGroup.alpha = 1;
            tierImage.gameObject.SetActive(false);
            listContainer.SetActive(true);
            // Cells beyond the number of cars are hidden: 4 cars in 6 cells leave the last 2
            // inactive.
            for (int i = 0; i < listItems.Count; i++)
            {
                if (_gridData.cars.Count > i)
                {
                    listItems[i].gameObject.SetActive(true);
                    listItems[i].FillItem(_gridData.cars[i]);
                }
                else
                {
                    listItems[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Only active cells are considered. The first new car wins; otherwise the first car the
        /// player owns is chosen. Select raises OnSelect, so the chosen car also reaches OnDrawCar.
        /// Nothing is selected when no visible cell holds an owned car.
        /// </summary>
        public void CheckSelectCars()
        {
            if (_gridData.isTier)
                return;

            bool selected = false; 
            
            for (int i = 0; i < listItems.Count; i++)
            {
                if (listItems[i].gameObject.activeSelf)
                {
                    selected = listItems[i].IsNewCar();
                    if (selected)
                    {
                        listItems[i].Select();
                        break;
                    }
                }
            }

            if (!selected)
            {
                for (int i = 0; i < listItems.Count; i++)
                {
                    if (listItems[i].gameObject.activeSelf && listItems[i].IsCanSelectCar())
                    {
                        listItems[i].Select();
                        break;
                    }
                }
            }
        }
    }
}
