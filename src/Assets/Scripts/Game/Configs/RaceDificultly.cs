namespace Assets.Scripts.Game.Configs
{
	/// <summary>
	/// The names are part of the locale keys RACE_DIFFICULTY_{name}.
	/// </summary>
	public enum RaceDificultly
	{
		Easy
	}
}
