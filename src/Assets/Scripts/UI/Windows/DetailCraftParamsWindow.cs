/*
 * Lets the player choose a detail to craft by moving up to three sliders. Each slider value
 * becomes a parameter, and the combination is looked up in the inventory config to find the
 * matching resource, whose name, icon and stats are shown beside the tier's craft price and time.
 * CreateWindow reads the window's CraftParamData, places the sliders from the preset detail if
 * there is one, subscribes to resource changes so the price is redrawn, and draws once. Destroy
 * removes that subscription. The craft button checks the matched detail, a free craft place and
 * the price before it starts the craft and closes the window.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    public class DetailCraftParamsWindow : BaseWindow
    {
        #region Fields

        /// <summary>
        /// Localisation token shown as the title when no detail matches the slider combination;
        /// being serialized, the inspector value replaces this default.
        /// </summary>
        [SerializeField] private string EMPTY_TOKEN = "EMPTY_DETAIL_TOKEN";

        [SerializeField] private UILocale title;
        [SerializeField] private UILocale timeLabel;
        [SerializeField] private Image icon;
        [SerializeField] private Toggle notifyToggle;
        [SerializeField] private List<Slider> sliders;
        [SerializeField] private UIResource priceContainer;
        [SerializeField] private List<TTXVisualize> ttxList;

        private CraftParamData data;
        /// <summary>
        /// Craft settings for the window's tier and type, fetched once on open; when null, no price
        /// is drawn and the craft button refuses to start.
        /// </summary>
        private CraftParams craftParams;
        /// <summary>
        /// Resource matched by the current slider combination, replaced on every slider change;
        /// null when nothing matches, which blocks crafting.
        /// </summary>
        private OneCustomResourceConfig currentDetail;
        /// <summary>
        /// Whether the started craft should notify; every open resets it to true together with the
        /// toggle so the two stay in step.
        /// </summary>
        private bool isNotify = true;

        #endregion

        #region Window

        public override void CreateWindow()
        {
            data = pg as CraftParamData;
            if (data == null)
            {
                Debug.LogError("DetailCraftParamsWindow opened without CraftParamData");
                Close();
                return;
            }

            craftParams = GameController.Inventory.GetCraftParams(data.TierLevel, data.TypeWindow);
            isNotify = true;
            notifyToggle.isOn = true;

            // A negative DetailId means there is no preset, and every slider drops to its minimum;
            // otherwise the sliders are placed to reproduce that detail's params.
            OneCustomResourceConfig preset = data.DetailId >= 0
                ? GameController.ConfigManager.InventoryConfig.GetResource(data.DetailId, data.type)
                : null;
            SetSliders(preset != null ? preset.customParams : null);

            // Removed again in Destroy, so the price display follows resource changes only while
            // the window exists; UpdateDetail needs data and the sliders set, hence it runs last.
            GameController.ResourceController.OnResourceChanged += OnResourceChanged;
            UpdateDetail();
        }

        public override void Destroy()
        {
            GameController.ResourceController.OnResourceChanged -= OnResourceChanged;
        }

        #endregion

        #region Listeners

        public void OnSliderValueChanged()
        {
            UpdateDetail();
        }

        /// <summary>
        /// Only switching notifications off is reported to analytics; switching them back on just
        /// updates the field.
        /// </summary>
        public void OnNotyfyToggleChange(bool value)
        {
            isNotify = value;
            if (!value)
            {
                GAHelper.Instance.DesignEvent("NotificationOff", "DetailCraft");
            }
        }

        /// <summary>
        /// The sound plays before any check, so refused attempts play it too. Checks run in order:
        /// matched detail and craft params, then a free place of the detail's type (skipped when
        /// the controller returns no place for it), then affordability, which opens the mini bank
        /// instead of crafting.
        /// </summary>
        public void CraftButtonListener()
        {
            SoundsController.instance.PlaySound(SoundEvent.startCraft);

            if (currentDetail == null || craftParams == null)
            {
                WindowManager.WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData {bodyKey = "Craft resource  not found"});
                return;
            }

            CraftPlaceModel place = GameController.CraftPlaceController.GetPlace(currentDetail.type);
            if (place != null && !place.IsHaveEmptyPlace())
            {
                GameController.instance.ShowNotification("NOTIFICATION_CRAFTDETAIL_NOFREE", null);
                return;
            }

            if (!GameController.ResourceController.CanUseResource(craftParams.craftPrice))
            {
                GameController.utils.ShowMiniBank(craftParams.craftPrice, "StartCraftButton", true);
                return;
            }

            GameController.CraftPlaceController.StartCraftDetail(currentDetail, isNotify);
            // Format "g" gives the enum member's name, joined to the detail id by an underscore.
            GAHelper.Instance.DesignEvent("StartDetailCraft_id", currentDetail.type.ToString("g") + "_" + currentDetail.GetID());
            if (isNotify)
            {
                // A second event under the same id records that this craft was started with
                // notification on.
                GAHelper.Instance.DesignEvent("StartDetailCraft_id", "notification");
            }

            Close();
        }

        private void OnResourceChanged(Game.UserResources.TypeResources resource)
        {
            UpdatePrice();
        }

        #endregion

        #region Drawing

        private CustomParams GetParams()
        {
            return new CustomParams
            {
                param1 = GetParam(0),
                param2 = GetParam(1),
                param3 = GetParam(2)
            };
        }

        private int GetParam(int index)
        {
            // Maps a slider value to a 1-based parameter as floor(value*4)+1: 0 gives 1, 0.3 gives
            // 2, 0.5 gives 3, 0.99 gives 4 and 1 gives 5. An index past the last slider gives 1.
            return index < sliders.Count ? Mathf.FloorToInt(sliders[index].value * 4) + 1 : 1;
        }

        private void SetSliders(CustomParams preset)
        {
            for (int i = 0; i < sliders.Count; i++)
            {
                if (preset == null)
                {
                    // With no preset, each slider goes to its own minimum, whatever range it has.
                    sliders[i].value = sliders[i].minValue;
                    continue;
                }

                // Sliders past the third all take param3.
                int param = i == 0 ? preset.param1 : i == 1 ? preset.param2 : preset.param3;
                // Inverse of GetParam: param 3 gives (3-1)/4 = 0.5, which GetParam floors back to
                // 3.
                sliders[i].value = (param - 1) / 4f;
            }
        }

        private void UpdateDetail()
        {
            // The lookup uses the window's type and tier plus the slider params, so every slider
            // move can change which resource is shown.
            currentDetail = GameController.ConfigManager.InventoryConfig.GetResourceWithParams(data.TypeWindow, data.TierLevel, GetParams());

            if (currentDetail == null)
            {
                title.SetNewToken(EMPTY_TOKEN);
                icon.gameObject.SetActive(false);
                for (int i = 0; i < ttxList.Count; i++)
                {
                    ttxList[i].gameObject.SetActive(false);
                }
            }
            else
            {
                title.SetNewToken(currentDetail.GetName());
                icon.gameObject.SetActive(true);
                icon.sprite = GameController.IconsManager.GetIcon(currentDetail.GetIcon());

                int index = 0;
                // Stat rows are filled in the order the detail lists its stats; stats beyond the
                // number of rows are dropped, and the loop below hides the unused rows.
                foreach (KeyValuePair<DetailTTXType, float> ttx in currentDetail.GetTTXList())
                {
                    if (index >= ttxList.Count)
                    {
                        break;
                    }
                    ttxList[index].gameObject.SetActive(true);
                    ttxList[index].FillData(currentDetail, ttx.Key, ttx.Value);
                    index++;
                }
                for (; index < ttxList.Count; index++)
                {
                    ttxList[index].gameObject.SetActive(false);
                }
            }

            UpdatePrice();
            // Craft time depends only on type and tier, so it stays the same for every slider
            // combination.
            var time = new TimeConverter(GameController.CraftPlaceController.GetCraftTime(data.TypeWindow, data.TierLevel));
            timeLabel.SetParams(time.GetHhMmSs());
        }

        private void UpdatePrice()
        {
            if (craftParams != null)
            {
                // With no craft params, the price container keeps whatever it showed before.
                priceContainer.Init(craftParams.craftPrice);
            }
        }

        #endregion
    }
}
