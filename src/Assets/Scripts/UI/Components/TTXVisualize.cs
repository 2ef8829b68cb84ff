/*
 * Shows one stat of an inventory detail as a localized name, a value, an optional value caption
 * and a fill bar. The caption and the bar scale come from the craft parameters for the detail's
 * tier and type.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class TTXVisualize : MonoBehaviour
	{
	    [SerializeField]
	    private UILocale nameLabel;
	    [SerializeField]
	    private UILocale value;
        [SerializeField]
        private UILocale valueName;

        [SerializeField]
        private Image fillImage;

	    public void FillData(OneCustomResourceConfig resource, DetailTTXType type, float value)
	    {
	        var craftParams = GameController.ConfigManager.InventoryConfig.GetCraftParam(resource.tier, resource.type);
	        var tierDesc = craftParams.GetDescription(type);
	        // Without a description, the method logs and returns, leaving whatever the widgets
	        // showed before.
	        if (tierDesc == null)
	        {
	            Debug.LogErrorFormat("Detail ttx description from detail {0} tier {1} not found", resource.type, resource.tier);
	            return;
	        }

            var localeTtx = GameController.ConfigManager.InventoryConfig.GetTTxLocale(type);
            nameLabel.SetNewToken(localeTtx.localeKey);
	        // The parameter shadows the field of the same name, so this.value is the label.
	        this.value.SetParams(value);
	        valueName.SetNewToken(tierDesc.identified);
	        if (!tierDesc.hide)
	            valueName.gameObject.SetActive(true);
	        else
	            valueName.gameObject.SetActive(false);

	        // Lerp clamps, so the fill is value/maxValue limited to 0–1. Value 30 with max 120
	        // gives 0.25, and 150 gives 1. A max of 0 leaves the bar empty instead of dividing by
	        // zero.
	        if (tierDesc.maxValue != 0)
	        {
	            fillImage.fillAmount = Mathf.Lerp(0.0f, 1.0f, value / (float) tierDesc.maxValue);
	        }
	        else
	        {
	            fillImage.fillAmount = 0;
	        }
        }
	}
}
