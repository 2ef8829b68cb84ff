/*
 * Nine kinds with default numbering, clearance = 0 through SWAG = 8.
 */
namespace Assets.Scripts.Game.Configs.Craft
{
	public enum DetailTTXType
	{
		clearance,
		shockAbsorption,
		adhesion,
		power,
		torque,
		cX,
		rigidity,
		durability,
		SWAG
	}
}
