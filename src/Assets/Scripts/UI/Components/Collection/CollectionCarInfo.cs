/*
 * Shows a collection car's name, tier icon and stat list inside a panel that expands and collapses
 * by tweening its preferred height. InitComponent fills the panel and resets it to the collapsed,
 * hidden state, but skips the work when the same car ID is passed again. ResetCar clears that
 * memory so the next call rebuilds. OpenButtonClick toggles the panel between 18 and 252 units
 * high.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Collection
{
    public class CollectionCarInfo : MonoBehaviour
    {
        [SerializeField] private UILocale nameCar;
        [SerializeField] private List<Image> tierIcons;
        [SerializeField] private LayoutElement ttxLayout;
        [SerializeField] private List<CarCraftGridItem> infoList;
        [SerializeField] private Mask mask;
        [SerializeField] private CanvasGroup canvasGroup;

        private bool isOpenState;
        private bool isInit;

        private OneCar currentCar;

        private float animationTime = 0.6f;

        private void Awake()
        {
            ttxLayout.preferredHeight = 18;
        }

        public void ResetCar()
        {
            currentCar = null;
        }
        
        public void InitComponent(OneCar carData)
        {
            // Repeat calls for the car already shown keep the current open state instead of
            // collapsing it.
            if (currentCar != null && currentCar.ID == carData.ID)
            {
                return;
            }
            
            currentCar = carData;
            
            isOpenState = false;
            isInit = false;

            mask.enabled = false;
            canvasGroup.alpha = 0;

            nameCar.SetNewToken(carData.GetNameKey());

            // Icons are matched by position, so a tier 2 car shows only index 1.
            for (int i = 0; i < tierIcons.Count; i++)
            {
                if (i + 1 == carData.tier)
                {
                    tierIcons[i].gameObject.SetActive(true);
                    tierIcons[i].SetNativeSize();
                }
                else
                {
                    tierIcons[i].gameObject.SetActive(false);
                }
            }

            ttxLayout.preferredHeight = 18;

            var data = carData.GetTtxList();

            foreach (var pair in data)
            {
                // Every grid item whose Type matches the stat is filled, with the maximum and name
                // token taken from the craft config.
                for (int j = 0; j < infoList.Count; j++)
                {
                    if (infoList[j].Type == pair.Key)
                    {
                        infoList[j].Init(pair.Value, GameController.ConfigManager.CarCraftConfig.GetMaxTtx(pair.Key), GameController.ConfigManager.CarCraftConfig.GetCarTTXLocale(pair.Key).localeKey);
                    }
                }
            }
        }

        public void OpenButtonClick()
        {
            isOpenState = !isOpenState;

            // Made visible before the tween so the content shows while expanding; it is hidden
            // again only once a collapse finishes.
            mask.enabled = true;
            canvasGroup.alpha = 1;

            ttxLayout.DOPreferredSize(new Vector2(882, isOpenState ? 252 : 18), animationTime).OnComplete(() =>
            {
                if (!isOpenState)
                {
                    canvasGroup.alpha = 0;
                    mask.enabled = false;
                }
            });
        }
    }
}
