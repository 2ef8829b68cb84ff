/*
 * Lists resource kinds; Money is the default value.
 */
namespace Assets.Scripts.Game.UserResources
{
	public enum TypeResources
	{
		Money,
		Credits,
		Details,
		Energy,
		CoinADS
	}
}
