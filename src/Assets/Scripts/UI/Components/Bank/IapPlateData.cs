/*
 * Data for MiniBankPlate: bonus display type, gold or black look, fractional discount, and
 * analytics place tag.
 */
using Assets.Scripts.Ads;
using Assets.Scripts.Game.Locale;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Bank
{
	public class IapPlateData : PlateData
	{
		public BonusType bonusType;

		public bool isGold;

		public float discount;

		public string placeEntity;
	}
}
