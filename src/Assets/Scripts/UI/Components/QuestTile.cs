/*
 * Shows one target of a quest: header, name, description, icon, remaining amount and a fill bar.
 * Init reads target num's current and maximum amounts and draws the starting progress. FixedUpdate
 * polls the quest; when the amount changes, it recalculates the clamped progress and raises the
 * bar gradually until it reaches the new value. A check mark replaces the in-progress info once
 * the target is full.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class QuestTile : QuestBaseTile
    {
        [SerializeField] private UILocale nameLabel;
        [SerializeField] private UILocale descriptionLabel;
        [SerializeField] private Image icon;
        [SerializeField] private Image progressBar;
        [SerializeField] private GameObject check;
        [SerializeField] private GameObject inprogressInfo;
        [SerializeField] private UILocale leftAmount;
        [SerializeField] private UILocale leftAmountLabel;

        /// <summary>
        /// Maximum and current amounts for target index; currentProgress is their ratio, clamped to
        /// 0 to 1.
        /// </summary>
        private int targetAmount;
        private float currentProgress;
        /// <summary>
        /// Set when the amount changes, and cleared once the bar has caught up with
        /// currentProgress.
        /// </summary>
        private bool increaseProgress;
        private BaseQuest currentQuest;
        private int currentAmount;
        private QuestState currentState;

        private int index;

        public override void Init(BaseQuest currentQuest, int num)
        {
            nameLabel.SetNewToken(currentQuest.GetTemplateDataTargetHeader(num));
            nameLabel.SetParams(new object[] {currentQuest.GetTemplateDataTargetName(num)});
            descriptionLabel.SetParams(new object[] {currentQuest.GetTemplateDataTargetDescription(num)});

            targetAmount = currentQuest.GetTemplateDataMaxAmount(num);
            currentAmount = currentQuest.GetTemplateDataCurrentAmount(num);
            index = num;

            // The remaining amount never goes below zero. For example, 12 done out of 10 shows 0
            // left.
            var placeQuest = targetAmount - currentAmount;
            placeQuest = placeQuest > 0 ? placeQuest : 0;
            leftAmount.SetParams(new object[] {placeQuest});
            
            var spriteToken = currentQuest.GetTemplateDataSpriteForTarget(num);
            var sprite = GameController.IconsManager.GetIcon(spriteToken);
            icon.sprite = sprite;
            this.currentQuest = currentQuest;

            // For example, 3 done out of 10 gives 0.3, and an amount above the target is clamped
            // to 1.
            currentProgress = Mathf.Clamp01((float) currentAmount / targetAmount);
            progressBar.fillAmount = currentProgress;

            CheckState(currentState);
            GetComponent<RectTransform>().localScale = Vector3.one;
        }

        /// <summary>
        /// Records the state and switches the count label between the waiting wording and the
        /// remaining wording. Outside Waiting, a full target shows the check mark at once.
        /// </summary>
        private void CheckState(QuestState state)
        {
            currentState = state;
            if (currentQuest.state == QuestState.Waiting)
            {
                leftAmountLabel.SetNewToken("QuestTile_CountLabel");
            }
            else
            {
                leftAmountLabel.SetNewToken("QuestTile_CountLeftLabel");
                if (currentProgress >= 1f)
                {
                    check.SetActive(true);
                    inprogressInfo.SetActive(false);
                }
            }
        }
        
        private void FixedUpdate()
        {
            if (currentQuest.state!=currentState)
            {
                CheckState(currentQuest.state);
            }
            // Changes are found by comparing against the stored amount, so the label and the bar
            // target update only when the quest's count changes.
            if (currentQuest.GetTemplateDataCurrentAmount(index) != currentAmount)
            {
                currentAmount = currentQuest.GetTemplateDataCurrentAmount(index);
                currentProgress = Mathf.Clamp01((float) currentAmount / targetAmount);
                leftAmount.SetParams(new object[] {Mathf.Max(targetAmount - currentAmount, 0)});
                increaseProgress = true;
            }

            if (increaseProgress)
            {
                // Each fixed step raises the fill by Time.deltaTime. With a 0.02 step, going from
                // 0.3 to 0.5 takes about ten steps, and the fill only ever goes up.
                progressBar.fillAmount += Time.deltaTime;
                if (progressBar.fillAmount >= currentProgress)
                {
                    increaseProgress = false;
                    // The check mark appears only after the animation reaches a full target.
                    if (currentProgress >= 1f)
                    {
                        check.SetActive(true);
                        inprogressInfo.SetActive(false);
                    }
                }
            }
        }
    }
}
