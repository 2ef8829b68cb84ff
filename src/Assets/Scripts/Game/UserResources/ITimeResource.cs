namespace Assets.Scripts.Game.UserResources
{
	/// <summary>A resource that refills by itself over time up to its config's maxCount.</summary>
	public interface ITimeResource
	{
		void Update();

		void Fill();

		int GetTime();

		int GetTimeToCount(int toCount);

		bool IsOverCap();

		bool IsFull();
	}
}
