/*
 * Fills a label describing a grade lock, using a config entry chosen by the affector's runtime
 * type.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class LockUiDescription : MonoBehaviour
    {
        [SerializeField]
        private UILocale label;

        public void Init(IGradeAffector affector, OneGradeLock lockAffector)
        {
            // The entry is looked up by the concrete type of affector, not by the interface.
            var desc = GameController.ConfigManager.LockDescConfig.locksDescription[affector.GetType()];

            // describe lock type
            label.SetNewToken(desc.externalDesc);
            // When needLevelInDesk is true, the label shows the lock's level itself. Otherwise it
            // shows the affector's value at that level.
            if (desc.needLevelInDesk)
            {
                label.SetParams(lockAffector.level);
            }
            else
            {
                label.SetParams(affector.GetValueByLevel(lockAffector.level));
            }
        }
    }
}
