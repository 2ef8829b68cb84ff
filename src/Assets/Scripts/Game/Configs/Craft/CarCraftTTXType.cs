namespace Assets.Scripts.Game.Configs.Craft
{
	/// <summary>
	/// A car's performance characteristics (TTX).
	/// </summary>
	public enum CarCraftTTXType
	{
		MAX_SPEED,
		ACCELERATION,
		HANDLING,
		DURABILITY,
		SWAG
	}
}
