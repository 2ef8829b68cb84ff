/*
 * Five kinds with default numbering, MAX_SPEED = 0 through SWAG = 4.
 */
namespace Assets.Scripts.Game.Configs.Craft
{
	public enum CarCraftTTXType
	{
		MAX_SPEED,
		ACCELERATION,
		HANDLING,
		DURABILITY,
		SWAG
	}
}
