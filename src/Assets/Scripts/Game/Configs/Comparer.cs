namespace Assets.Scripts.Game.Configs
{
	/// <summary>
	/// How a force point trigger compares its count and its time with the config's values
	/// (ForcePointTriggerConfig.comparer / timeComparer, set in the config data). No value is named in code.
	/// </summary>
	public enum Comparer
	{
	}
}
