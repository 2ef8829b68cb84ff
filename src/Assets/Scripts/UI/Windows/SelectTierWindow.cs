/*
 * Lists one selectable tier item per configured tier for the craft place of the resource type
 * passed in the window data, and sends analytics when it opens and closes. CreateWindow reads the
 * CraftWindowData, looks up the matching craft place, rebuilds the item list and sets the title.
 * Picking a tier calls OnOpenParamsWindow, which logs a close event carrying the chosen level and
 * sets isOpenParamWindow. Destroy then logs a close without a level only when no tier was picked
 * during this opening.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    public class SelectTierWindow : BaseWindow
    {
        [SerializeField]
        private UILocale Title;
        [SerializeField]
        private GameObject TierItem;
        [SerializeField]
        private Transform ItemsContainer;

        private CraftWindowData data;
        private CraftPlaceModel model;
        /// <summary>
        /// True once a tier was picked during this opening; reset in CreateWindow and read by
        /// Destroy to skip the level-less close events.
        /// </summary>
        private bool isOpenParamWindow;

        public override void CreateWindow()
        {
            // Precondition: the open parameter must be a CraftWindowData; otherwise data is null
            // and the place lookup on the next line throws.
            data = pg as CraftWindowData;
            model = GameController.CraftPlaceController.GetPlace(data.TypeWindow);
            isOpenParamWindow = false;
            InitGradeComponents();
            SetTitle(data.TypeWindow);
        }

        private void SetTitle(CustomResourceType resourceType)
        {
            // Only Body, Chassis and Engine set a title and log an open event; any other resource
            // type leaves the title unchanged.
            switch (resourceType)
            {
                case CustomResourceType.Body:
                    Title.SetNewToken("BODY_LABEL");
                    GAHelper.Instance.DesignEvent("BodyTierSelectionPopupOpened");
                    break;
                case CustomResourceType.Chassis:
                    Title.SetNewToken("CHASSIS_LABEL");
                    GAHelper.Instance.DesignEvent("ChassisTierSelectionPopupOpened");
                    break;
                case CustomResourceType.Engine:
                    Title.SetNewToken("ENGINE_LABEL");
                    GAHelper.Instance.DesignEvent("EngineTierSelectionPopupOpened");
                    break;
            }
        }
        private void InitGradeComponents()
        {
            // Previous items are cleared first so reopening does not add a second set.
            GameController.utils.ClearChildren(ItemsContainer);
            // Levels start at 1 but tutorial IDs start at 0: with maxTierCount 3 the items get
            // levels 1, 2, 3 and IDs CraftDetailTier0 to CraftDetailTier2.
            for (int count = 0; count < GameController.ConfigManager.GeneralSettings.maxTierCount; count++)
            {
                GameObject temp = ObjectPool.Instantiate(TierItem, Vector3.zero, Quaternion.identity, false);
                temp.transform.SetParent(ItemsContainer);
                temp.GetComponent<TierWindowItem>().Init(count + 1, model, OnOpenParamsWindow);

                // The tier prefab must carry a TutorTargetButton; otherwise GetComponent returns
                // null and the ID assignment throws.
                TutorTargetButton tutor = temp.GetComponent<TutorTargetButton>();
                tutor.ID = "CraftDetailTier" + count;
            }
        }

        private void OnOpenParamsWindow(CustomResourceType type, int level)
        {
            isOpenParamWindow = true;
            switch (type)
            {
                case CustomResourceType.Body:
                    GAHelper.Instance.DesignEvent("BodyTierSelectionPopupClosed_id", level.ToString());
                    break;
                case CustomResourceType.Chassis:
                    GAHelper.Instance.DesignEvent("ChassisTierSelectionPopupClosed_id", level.ToString());
                    break;
                case CustomResourceType.Engine:
                    GAHelper.Instance.DesignEvent("EngineTierSelectionPopupClosed_id", level.ToString());
                    break;
            }
            // The generic close event is sent for every type, including types the switch above
            // does not cover.
            GAHelper.Instance.DesignEvent("PopupTierSelectionClosed_id", level.ToString());
        }

        public override void Destroy()
        {
            if (!isOpenParamWindow)
            {
                switch (data.TypeWindow)
                {
                    case CustomResourceType.Body:
                        GAHelper.Instance.DesignEvent("BodyTierSelectionPopupClosed_id");
                        break;
                    case CustomResourceType.Chassis:
                        GAHelper.Instance.DesignEvent("ChassisTierSelectionPopupClosed_id");
                        break;
                    case CustomResourceType.Engine:
                        GAHelper.Instance.DesignEvent("EngineTierSelectionPopupClosed_id");
                        break;
                }
                GAHelper.Instance.DesignEvent("PopupTierSelectionClosed_id");
            }
            // Items are cleared on destroy as well as on create.
            GameController.utils.ClearChildren(ItemsContainer);
        }

        public override void BackButtonProcesseor()
        {
            Close();
        }
    }
}
