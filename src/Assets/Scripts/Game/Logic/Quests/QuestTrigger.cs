namespace Assets.Scripts.Game.Logic.Quests
{
	/// <summary>
	/// What makes a quest check its progress (QuestController.CheckQuest).
	/// </summary>
	public enum QuestTrigger
	{
		Car,
		CraftDetail,
		Resource
	}
}
