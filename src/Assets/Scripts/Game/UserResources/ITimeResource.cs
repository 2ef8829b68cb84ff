namespace Assets.Scripts.Game.UserResources
{
	/// <summary>A resource that refills by itself over time up to its config's maxCount.</summary>
	public interface ITimeResource
	{
	}
}
