/*
 * Enum of five bank promo block kinds, from DropPrice to FuelVideo.
 */
namespace Assets.Scripts.UI.Components.Bank
{
	public enum BankPromoBlockType
	{
		DropPrice,
		Offer,
		Video,
		InfoPanel,
		FuelVideo
	}
}
