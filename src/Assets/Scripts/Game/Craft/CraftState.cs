namespace Assets.Scripts.Game.Craft
{
	/// <summary>
	/// State of a detail craft machine. The order follows the sounds: Idle, Stop, Progress.
	/// </summary>
	public enum CraftState
	{
		Ready,
		Complete,
		Progress
	}
}
