/*
 * Data for GearsMiniPlate: discount, flags choosing the video or energy layout, energy price and
 * count, and the analytics place tag.
 */
using Assets.Scripts.Ads;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Bank
{
	public class SoftPlateData : PlateData
	{
		public int discount;

		public bool videoPlate;

		public bool isEnergy;

		public PriceEnergy energyPrice;

		public int energyCount;

		public string placeEntity;
	}
}
