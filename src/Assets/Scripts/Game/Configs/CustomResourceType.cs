namespace Assets.Scripts.Game.Configs
{
	/// <summary>
	/// The three kinds of car details crafted at the craft places and kept in the storage.
	/// </summary>
	public enum CustomResourceType
	{
		Engine,
		Body,
		Chassis
	}
}
