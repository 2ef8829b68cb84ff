/*
 * Kinds of pack content; PaymentHelper.ApplyPack switches on these values.
 */
namespace Assets.Scripts.IAP
{
	public enum IAPType
	{
		NewResource,
		Car,
		RaceRewardX2,
		RaceSpeedUp
	}
}
