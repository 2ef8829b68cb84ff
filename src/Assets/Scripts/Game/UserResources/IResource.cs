namespace Assets.Scripts.Game.UserResources
{
	/// <summary>A counted resource of the player's wallet (money, details, credits...).</summary>
	public interface IResource
	{
	}
}
