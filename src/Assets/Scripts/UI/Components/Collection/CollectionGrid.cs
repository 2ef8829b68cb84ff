/*
 * Shows one page of collection cars. The first FillData takes countItemsOnPage items from the
 * object pool, parents them to this transform and hooks their GoToPreview. Later calls reuse the
 * same items. Items past the data length are hidden, and the rest get a car and its overall
 * number. Preview clicks are forwarded as GoToPrevieweMode, and OnDestroy unhooks the items.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.UI.Components.Collection
{
    public class CollectionGrid : MonoBehaviour
    {
        [SerializeField] private GameObject gridItemPrefab;

        List<CollectionGridItem> gridItems;

        public event Action<int> GoToPrevieweMode;

        public void FillData(List<OneCar> fillData, int page)
        {
            int countItems = GameController.ConfigManager.CollectionsConfig.countItemsOnPage;

            // Items are created only once. Their count is read from config at that moment and
            // stays fixed for later pages.
            if (gridItems == null)
            {
                 gridItems = new List<CollectionGridItem>();
                
                for (int i = 0; i < countItems; i++)
                {
                    GameObject t_item = ObjectPool.Instantiate(gridItemPrefab, Vector3.zero, Quaternion.identity, false);
                    t_item.transform.SetParent(transform);
                    var collectionItem = t_item.GetComponent<CollectionGridItem>();

                    collectionItem.GoToPreview += OnGoToPreview;
                    gridItems.Add(collectionItem);
                }
            }

            // Everything is reactivated first, because the previous page may have hidden some
            // items.
            for (int i = 0; i < gridItems.Count; i++)
            {
                gridItems[i].gameObject.SetActive(true);
            }

            var fillDataCount = fillData.Count;
            for (int i = fillDataCount; i < gridItems.Count; i++)
            {
                gridItems[i].gameObject.SetActive(false);
            }

            // fillData must hold at most as many entries as items were created, or gridItems[i]
            // goes out of range.
            for (int i = 0; i < fillData.Count; i++)
            {
                // The number is numbered across pages with page counted from 1. For example, page
                // 2 with 12 items per page gives the first item number 13.
                gridItems[i].Init(fillData[i], i + 1 + (page - 1) * countItems);
            }
        }

        private void OnGoToPreview(int carId)
        {
            GoToPrevieweMode.SafeInvoke(carId);
        }

        private void OnDestroy()
        {
            if (gridItems != null)
            {
                for (int i = 0; i < gridItems.Count; i++)
                {
                    gridItems[i].GoToPreview -= OnGoToPreview;
                }
            }
        }
    }
}
