namespace Assets.Scripts.Game.Logic
{
	/// <summary>Something that produces while the game is closed: AutoProduceController asks it for its
	/// produce events (AddEvents) and replays them in time order (UpdateByTime).</summary>
	public interface IAutoProducer
	{
		void UpdateByTime(double time);

		void AddEvents();
	}
}
