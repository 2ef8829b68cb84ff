namespace Assets.Scripts.Game.Configs.Craft
{
	/// <summary>
	/// Characteristics of a detail: chassis (clearance, shockAbsorption, adhesion),
	/// engine (power, torque, durability), body (cX, rigidity, SWAG).
	/// </summary>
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
