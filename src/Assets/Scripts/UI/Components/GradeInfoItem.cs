/*
 * One row of grade info: a name and the current value for a grade lock type. It also shows the
 * next level's value, if any. Both values come from GradeController each time Init runs.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class GradeInfoItem : MonoBehaviour
    {
        [SerializeField]
        private UILocale currentLevelInfo;

        [SerializeField]
        private UILocale nextLevelInfo;

        [SerializeField]
        private UILocale nameLabel;

        [SerializeField]
        private string name_token;


        [SerializeField]
        private GradeLockType type;

        public void Init()
        {
            nameLabel.SetNewToken(name_token);

            int currentValue = GameController.GradeController.GetValueByType(type);
            int nextValue = GameController.GradeController.GetValueByNextLevelByType(type);

            // A next value of -1 hides the next-level label. Any other value shows it again and
            // writes the value in.
            if(nextValue == -1)
            {
                nextLevelInfo.gameObject.SetActive(false);

            }else
            {
                nextLevelInfo.gameObject.SetActive(true);
                nextLevelInfo.SetParams(nextValue);
            }

            // The current value is written in every case.
            currentLevelInfo.SetParams(currentValue);
        }
    }
}
