/*
 * Draws a car's localized name and activates only the star at index tier - 1, hiding the rest. For
 * tier 3 only stars[2] is shown, and a tier outside the array shows no star.
 */
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class CarNameDrawer : MonoBehaviour
	{
		[SerializeField]
		private UILocale carName;

		[SerializeField]
		private Image[] stars;

		public void Draw(OneCar carConfig)
		{
			this.carName.SetNewToken(carConfig.GetNameKey());
			for (int i = 0; i < this.stars.Length; i++)
			{
				this.stars[i].gameObject.SetActive(i == carConfig.tier - 1);
			}
		}
	}
}
