/*
 * Builds the car collection scroll. FillPages splits each tier's sorted cars into pages of a
 * configured size, puts an empty header page before each tier, and creates one panel per page.
 * DrawScroll must run afterwards: it activates panel i, fills it from page i, then selects cars on
 * the first page holding a new car, or else on the first non-header page. Car-draw events from the
 * panels are forwarded through OnDrawCollectionCar. The panels and pages lists stay index-aligned.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components.Collection;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class ScrollController : MonoBehaviour
    {
        #region Fields

        [SerializeField] private CollectionGridPanel panelPrefab;
        [SerializeField] private Transform content;

        private readonly List<CollectionGridPanel> panels = new List<CollectionGridPanel>();
        private readonly List<TmpCollectionData> pages = new List<TmpCollectionData>();

        public event Action<OneCar> OnDrawCollectionCar;

        #endregion

        #region Public methods

        public void FillPages()
        {
            ClearPanels();

            var carConfig = GameController.ConfigManager.CarCraftConfig;
            // Clamped to at least 1 so the paging loop always advances.
            int step = Mathf.Max(1, GameController.ConfigManager.CollectionsConfig.countItemInStep);
            int maxTier = GameController.ConfigManager.GeneralSettings.maxTierCount;

            // Tiers run from 1 to maxTier inclusive. A tier with no cars gets neither a header nor
            // pages.
            for (int tier = 1; tier <= maxTier; tier++)
            {
                List<OneCar> cars = carConfig.GetSortedCarsByTier(tier);
                if (cars == null || cars.Count == 0)
                {
                    continue;
                }

                pages.Add(new TmpCollectionData {tier = tier, isTier = true, cars = new List<OneCar>()});
                // Example: with 7 cars and step 3, the tier gets a header and then the ranges
                // (0,3), (3,3) and (6,1). The Min keeps the last GetRange in bounds.
                for (int i = 0; i < cars.Count; i += step)
                {
                    pages.Add(new TmpCollectionData
                    {
                        tier = tier,
                        cars = cars.GetRange(i, Mathf.Min(step, cars.Count - i))
                    });
                }
            }

            for (int i = 0; i < pages.Count; i++)
            {
                // One panel per page, header pages included, so panels[i] always shows pages[i].
                CollectionGridPanel panel = Instantiate(panelPrefab, content, false);
                panel.SetId(i);
                panel.OnDrawCar += OnPanelDrawCar;
                panels.Add(panel);
            }
        }

        /// <summary>
        /// Restores the panels' child order to match list order.
        /// </summary>
        public void ResetSiblising()
        {
            for (int i = 0; i < panels.Count; i++)
            {
                panels[i].transform.SetSiblingIndex(i);
            }
        }

        public void DrawScroll()
        {
            for (int i = 0; i < panels.Count; i++)
            {
                panels[i].gameObject.SetActive(true);
                panels[i].Fill(pages[i]);
            }

            CollectionGridPanel target = null;
            var collections = GameController.UserData.collections;
            // First pass: stops at the first non-header page that holds a car IsNewCar reports.
            // The target check in the loop condition ends the search once a match is found.
            for (int i = 0; i < pages.Count && target == null; i++)
            {
                if (pages[i].isTier)
                {
                    continue;
                }
                foreach (OneCar car in pages[i].cars)
                {
                    if (collections.IsNewCar(car.ID))
                    {
                        target = panels[i];
                        break;
                    }
                }
            }

            // Fallback when no car is new: the first non-header page is used. If there are only
            // header pages, target stays null and nothing is selected.
            for (int i = 0; i < pages.Count && target == null; i++)
            {
                if (!pages[i].isTier)
                {
                    target = panels[i];
                }
            }

            if (target != null)
            {
                target.CheckSelectCars();
            }
        }

        #endregion

        #region Private methods

        private void OnPanelDrawCar(int plateId, OneCar car)
        {
            OnDrawCollectionCar.SafeInvoke(car);
        }

        /// <summary>
        /// Unsubscribes before destroying. The null check skips panels that are already destroyed.
        /// </summary>
        private void ClearPanels()
        {
            for (int i = 0; i < panels.Count; i++)
            {
                if (panels[i] != null)
                {
                    panels[i].OnDrawCar -= OnPanelDrawCar;
                    Destroy(panels[i].gameObject);
                }
            }
            panels.Clear();
            pages.Clear();
        }

        /// <summary>
        /// Only unsubscribes here; the panels are not destroyed.
        /// </summary>
        private void OnDestroy()
        {
            for (int i = 0; i < panels.Count; i++)
            {
                if (panels[i] != null)
                {
                    panels[i].OnDrawCar -= OnPanelDrawCar;
                }
            }
        }

        #endregion
    }
}
