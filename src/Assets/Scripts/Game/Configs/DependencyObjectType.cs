namespace Assets.Scripts.Game.Configs
{
	/// <summary>
	/// The kind of object a config field depends on ([Dependency] attribute, read by config editors).
	/// </summary>
	public enum DependencyObjectType
	{
		Body,
		Chassi,
		Engine,
		Unit,
		Manager
	}
}
