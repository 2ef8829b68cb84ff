namespace Assets.Scripts.Game.Logic.PowerUps
{
	/// <summary>The five power-ups of PowerUpsController (also set in the inspector on PowerUpUIController).</summary>
	public enum PowerUpType
	{
		AutoProduce,
		TapBoost,
		UnitBoost,
		PressHold,
		OnceOnlyBoost
	}
}
