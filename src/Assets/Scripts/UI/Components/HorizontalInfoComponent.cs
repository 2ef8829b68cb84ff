/*
 * Fills an info panel for either a craft resource or a car. Both paths reset the layout height and
 * set the name and tier icon, then show one of two stat lists and hide the other. Resource stats
 * fill detail rows in order and hide any unused rows; car stats are matched to car rows by their
 * type.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components.Collection;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class HorizontalInfoComponent : MonoBehaviour
    {
        #region Fields

        [SerializeField] private UILocale nameLabel;
        [SerializeField] private Image tierImage;
        [SerializeField] private List<Sprite> tierIcons;
        [SerializeField] private List<TTXVisualize> detailTtxList;
        [SerializeField] private List<CarTtxGridItem> carTtxList;
        [SerializeField] private LayoutElement ttxLayout;
        [SerializeField] private float minHeight;

        #endregion

        #region Public methods

        public void InitComponent(OneCustomResourceConfig resource, int index, IScrollItem item)
        {
            Prepare(resource.GetName(), resource.tier);

            int i = 0;
            // Stats fill rows in order, and stats beyond the row count are dropped. For example,
            // with 2 stats and 4 rows, rows 0 and 1 are filled and the next loop hides rows 2 and
            // 3.
            foreach (KeyValuePair<DetailTTXType, float> ttx in resource.GetTTXList())
            {
                if (i >= detailTtxList.Count)
                {
                    break;
                }
                detailTtxList[i].gameObject.SetActive(true);
                detailTtxList[i].FillData(resource, ttx.Key, ttx.Value);
                i++;
            }

            // Continues from i and hides every row left unfilled, so rows from an earlier call
            // don't linger.
            for (; i < detailTtxList.Count; i++)
            {
                detailTtxList[i].gameObject.SetActive(false);
            }

            SetActiveAll(carTtxList, false);
        }

        public void InitComponent(OneCar car, int slotId, IScrollItem item)
        {
            Prepare(car.GetNameKey(), car.tier);

            var config = GameController.ConfigManager.CarCraftConfig;
            // Matching is by Type, not by position. Each matching row gets the value, the config
            // maximum for that type, and its locale key.
            foreach (KeyValuePair<CarCraftTTXType, float> ttx in car.GetTtxList())
            {
                for (int i = 0; i < carTtxList.Count; i++)
                {
                    if (carTtxList[i].Type == ttx.Key)
                    {
                        carTtxList[i].gameObject.SetActive(true);
                        carTtxList[i].Init(ttx.Value, config.GetMaxTtx(ttx.Key), config.GetCarTTXLocale(ttx.Key).localeKey);
                    }
                }
            }

            SetActiveAll(detailTtxList, false);
        }

        #endregion

        #region Private methods

        private void Prepare(string nameToken, int tier)
        {
            ttxLayout.preferredHeight = minHeight;
            nameLabel.SetNewToken(nameToken);

            // Tier is 1-based, so tier 1 takes tierIcons[0]. A tier out of range (zero, negative
            // or too large) leaves the previous sprite in place.
            if (tier > 0 && tier <= tierIcons.Count)
            {
                tierImage.sprite = tierIcons[tier - 1];
            }
        }

        private static void SetActiveAll<T>(List<T> list, bool active) where T : Component
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].gameObject.SetActive(active);
            }
        }

        #endregion
    }
}
