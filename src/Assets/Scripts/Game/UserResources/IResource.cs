namespace Assets.Scripts.Game.UserResources
{
	/// <summary>A counted resource of the player's wallet (money, details, credits...).</summary>
	public interface IResource
	{
		bool Use();

		bool Use(int count);

		void Add();

		void Add(int count);

		bool CanUse();

		bool CanUse(int count);

		void Set(int count);
	}
}
