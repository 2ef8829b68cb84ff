/*
 * Drives the award buttons of the collection window. Init shows one of three states from the given
 * award and open car count: no award, locked (count below target, only the non-interactable Next
 * button), or claimable (a plain claim button plus a video claim button that applies the
 * multiplier). Claiming directly or after a video applies the award pack and marks the award
 * taken. ReinitConponet then fetches the award for the current open car count, runs Init again and
 * raises OnReinitController. Video callbacks are hooked on click and unhooked by both the
 * completion and skip handlers, so each video triggers at most one of them.
 */
using System;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameAnalytics;

using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Collections;

namespace Assets.Scripts.UI.Components.Collection
{
    public class AwardButtonController : MonoBehaviour
    {
        [SerializeField] private Button awardButton;
        [SerializeField] private Button awardMultiply;
        [SerializeField] private Button NextButton;

        [SerializeField] private UILocale awardLabel;
        [SerializeField] private UILocale videoLabel;
        [SerializeField] private UILocale nextLabel;

        /// <summary>
        /// Award from the last non-null Init. The null path returns before this is assigned, so the
        /// previous award stays here.
        /// </summary>
        private AwardItem awardItem;

        private float multiplier;

        [SerializeField] private GameObject infoImage;
        [SerializeField] private GameObject balloon;
        
        [SerializeField] private GameObject infoVideoImage;
        [SerializeField] private GameObject baloonVideo;
        [SerializeField] private GameObject noAward;

        /// <summary>
        /// Raised after each refresh with the open car count and awardItem.target. After Init
        /// receives null, that target still belongs to the previous award.
        /// </summary>
        public event Action<int, int> OnReinitController;

        private void Start()
        {
            balloon.SetActive(false);
            baloonVideo.SetActive(false);
        }

        public void Init(AwardItem award, int countCars)
        {
            if (award == null)
            {
                noAward.SetActive(true);
                awardButton.gameObject.SetActive(false);
                awardMultiply.gameObject.SetActive(false);
                NextButton.gameObject.SetActive(false);
                infoImage.SetActive(false);
                infoVideoImage.SetActive(false);
                return;
            }
            noAward.SetActive(false);
            // Video reward shown as the first award count times this value, rounded. For example,
            // 10 × 1.5 shows 15.
            multiplier = GameController.ConfigManager.CollectionsConfig.videoMultiplier;
            awardItem = award;

            // The labels show only the first entry of awards, while claiming applies the whole
            // list.
            awardLabel.SetParams(award.awards[0].count);
            videoLabel.SetParams(Mathf.RoundToInt(award.awards[0].count * multiplier));            
            nextLabel.SetParams(award.awards[0].count);

            // Next is shown only in the locked state and is never made interactable here, so it
            // only informs.
            NextButton.interactable = false;

            infoImage.SetActive(true);
            infoVideoImage.SetActive(true);

            // The video button starts disabled and is enabled below only when the video pool can
            // serve a video.
            awardMultiply.interactable = false;

            // For example, with target 5, a count of 5 makes the award claimable and a count of 4
            // shows Next instead.
            if (countCars >= award.target)
            {
                infoImage.SetActive(false);
                NextButton.gameObject.SetActive(false);
                awardButton.gameObject.SetActive(true);
                awardMultiply.gameObject.SetActive(true);

                // When no video is available, the button stays visible but disabled and
                // infoVideoImage stays on.
                if (GameController.VideoController.CanUseFromPool())
                {
                    awardMultiply.interactable = true;
                    infoVideoImage.SetActive(false);
                }
            }
            else
            {                
                NextButton.gameObject.SetActive(true);
                awardButton.gameObject.SetActive(false);
                awardMultiply.gameObject.SetActive(false);
                infoVideoImage.SetActive(false);
            }
        }
        
        public void OnAwardButton()
        {
            SoundsController.instance.PlaySound(SoundEvent.collectionReward);
            
            // Factor 1 gives the plain amount. The video path passes the multiplier instead.
            GameController.utils.ApplyAwardPack(awardItem.awards, 1);
            GameController.UserData.collections.GetAward(awardItem.id);
            
            ReinitConponet();            
        }

        public void OnMultiplyButton()
        {
            if (GameController.VideoController.CanUseFromPool())
            {
                // Both handlers are hooked before Show, and each handler removes both, so a later
                // video does not reach this controller.
                GameController.VideoController.OnSkippedVideo += OnSkippedVideo;
                GameController.VideoController.OnCompleteVideo += OnFinishedVideo;
                GameController.VideoController.Show();
            }
            
        }

        private void OnFinishedVideo()
        {
            GameController.VideoController.OnSkippedVideo -= OnSkippedVideo;
            GameController.VideoController.OnCompleteVideo -= OnFinishedVideo;

            var multiplier = GameController.ConfigManager.CollectionsConfig.videoMultiplier;

            int countCars = GameController.UserData.collections.OpenCarCount();
            // The paid award is looked up again from the current open car count, not taken from
            // awardItem.
            AwardItem t_award = GameController.ConfigManager.CollectionsConfig.GetAward(countCars);

            GameController.utils.ApplyAwardPack(t_award.awards, multiplier);
            GameController.UserData.collections.GetAward(t_award.id);

            GAHelper.Instance.DesignEvent("WatchedVideo", "CollectionWindow");

            ReinitConponet();

        }
        
        private void OnSkippedVideo()
        {
            GameController.VideoController.OnSkippedVideo -= OnSkippedVideo;
            GameController.VideoController.OnCompleteVideo -= OnFinishedVideo;
            // Skipping grants nothing, but it still refreshes the buttons.
            ReinitConponet();
        }

        private void ReinitConponet()
        {
            int countCars = GameController.UserData.collections.OpenCarCount();
            AwardItem t_award = GameController.ConfigManager.CollectionsConfig.GetAward(countCars);

            Init(t_award, countCars);

            OnReinitController.SafeInvoke(countCars, awardItem.target);
        }
        
        public void OpenBalloon()
        {
            balloon.SetActive(true);
            // The balloon stays open until InputController reports the next UI click. The handler
            // then unhooks itself, so it closes only once.
            GameController.InputController.OnClickUIItems += CloseBalloon;
        }        
        private void CloseBalloon()
        {
            GameController.InputController.OnClickUIItems -= CloseBalloon;
            balloon.SetActive(false);
        }
        
        public void OpenVideoBaloon()
        {
            baloonVideo.SetActive(true);
            // This works like OpenBalloon, but for the video hint balloon.
            GameController.InputController.OnClickUIItems += CloseVideoBaloon;
        }
        private void CloseVideoBaloon()
        {
            GameController.InputController.OnClickUIItems -= CloseVideoBaloon;
            baloonVideo.SetActive(false);
        }
    }
}
