/*
 * Builds a popup listing one selectable tier item per configured tier for the car slot passed in
 * the window data. Opening the window clears and rebuilds the list, destroying it clears the list
 * again, and closing by button or back key logs an analytics event.
 */
namespace Assets.Scripts.UI.Windows
{
    using Assets.Scripts.Game.Configs.Craft;
    using Assets.Scripts.Game.Logic;
    using Assets.Scripts.Game.Tutorial;
    using Assets.Scripts.GameAnalytics;
    using Assets.Scripts.UI.Components;
    using Assets.Scripts.UI.WindowManager;
    using UnityEngine;
    using UnityEngine.UI;
    using WindowData;

    public class CarCraftTierWindow : BaseWindow
    {
        [SerializeField]
        private Transform tierItems;
        [SerializeField]
        private GameObject carTierPrefab;

        private CarTierData data;

        public override void CreateWindow()
        {
            // The window data must be a CarTierData, because its SlotId is read for every item
            // below.
            data = pg as CarTierData;
            // Clearing first keeps reopened windows from stacking duplicate items.
            GameController.utils.ClearChildren(tierItems);
            for (int tier = 0; tier < GameController.ConfigManager.GeneralSettings.maxTierCount; tier++)
            {
                GameObject tierGameObject = ObjectPool.Instantiate(carTierPrefab, Vector3.zero, Quaternion.identity);
                tierGameObject.transform.SetParent(tierItems);
                // Items are 1-based while the loop is 0-based: with three tiers, items get 1, 2,
                // 3.
                tierGameObject.GetComponent<CarTierItem>().Init(tier + 1, data.SlotId);
                TutorTargetButton targetButton = tierGameObject.GetComponent<TutorTargetButton>();
                // Tutorial IDs keep the 0-based index, so tier 1 is "CraftCarTier0".
                targetButton.ID = "CraftCarTier" + tier;
            }
        }

        public override void Destroy()
        {
            GameController.utils.ClearChildren(tierItems);
        }

        public void CloseButtonListener()
        {
            Close();
            GAHelper.Instance.DesignEvent(new [] { "CarTierSelectionPopupClosed", "ClosePopupButton" });
        }

        public override void BackButtonProcesseor()
        {
            Close();
            GAHelper.Instance.DesignEvent(new [] { "CarTierSelectionPopupClosed", "BackButton" });
        }
    }
}
