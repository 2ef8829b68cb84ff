namespace Assets.Scripts.Game.Logic.Quests
{
	/// <summary>
	/// Quest kinds. Values are indices into the per-type counters of QuestUserStoryData (QuestTypesCount = 4).
	/// </summary>
	public enum QuestType
	{
		CraftDetails = 0,
		CraftCar = 1,
		ClickResource = 2,
		SimpleRace = 3
	}
}
