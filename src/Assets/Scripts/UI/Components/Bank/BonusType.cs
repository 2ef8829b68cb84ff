/*
 * Enum of five bonus kinds: Bonus, Percent, Value, Mult2, Icon.
 */
namespace Assets.Scripts.UI.Components.Bank
{
	public enum BonusType
	{
		Bonus,
		Percent,
		Value,
		Mult2,
		Icon
	}
}
