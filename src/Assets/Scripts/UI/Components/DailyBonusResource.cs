/*
 * One reward slot on a daily-bonus card. It is set up from a pack content entry and shows that
 * reward's count and icon. The icon is looked up by reward kind: car config, race boost config, or
 * resource config.
 */
using Assets.Scripts.Game.Configs.Resource;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.IAP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class DailyBonusResource : MonoBehaviour
    {
        /// <summary>
        /// DailyBonusCard matches this type and resourceType against pack content to decide which
        /// slots it shows.
        /// </summary>
        [SerializeField]
        public IAPType type;

        [SerializeField]
        public TypeResources resourceType;

        [SerializeField]
        private Image image;

        [SerializeField]
        private UILocale count;

        public void Init(PackContent content)
        {
            // Content of a different type is ignored and leaves the slot as it was.
            if(content.type != type)
            {
                return;
            }
            // A count of 0 or 1 hides the count label. Larger counts are written into it.
            if(content.count <= 1)
            {
                count.gameObject.SetActive(false);
            }else
            {
                count.SetParams(content.count);
            }
            string iconName = string.Empty;
            switch (content.type)
            {
                case IAPType.Car:
                    // Car rewards use the icon of the car config found by the content's item id.
                    var carConfig = GameController.ConfigManager.CarCraftConfig.GetCarByID(content.itemId);
                    iconName = carConfig.GetIcon();
                    image.sprite = GameController.IconsManager.GetIcon(iconName);
                    break;
                case IAPType.RaceRewardX2:
                    // The two boost kinds take their icon from the race boost settings of the
                    // matching BoostType.
                    iconName = GameController.ConfigManager.QuestGeneratorConfig.raceGeneralParams.GetBoostByType(Game.Configs.BoostType.revardX2).iconName;
                    image.sprite = GameController.IconsManager.GetIcon(iconName);
                    break;
                case IAPType.RaceSpeedUp:
                    iconName = GameController.ConfigManager.QuestGeneratorConfig.raceGeneralParams.GetBoostByType(Game.Configs.BoostType.speedUp).iconName;
                    image.sprite = GameController.IconsManager.GetIcon(iconName);
                    break;
                case IAPType.NewResource:
                    // The resource kind is looked up among both plain and timed resources. If both
                    // return an entry, the timed one's icon wins because it is checked second.
                    Resource newResourceConf = GameController.ConfigManager.ResourceConfig.GetResource(content.typeResource);
                    if(newResourceConf != null)
                    {                     
                        iconName = newResourceConf.icon;
                    }

                    TimeResource timeResConf = GameController.ConfigManager.ResourceConfig.GetTimeResource(content.typeResource);
                    if (timeResConf != null)
                    {
                        iconName = timeResConf.icon;
                    }

                    image.sprite = GameController.IconsManager.GetIcon(iconName);
                    break;
                // Unsupported types log an error and keep the current sprite.
                default:
                    Debug.LogError(content.type + " - such type of bonus doesn't support");
                    break;
            }
        }
    }
}
