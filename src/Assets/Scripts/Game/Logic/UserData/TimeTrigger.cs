namespace Assets.Scripts.Game.Logic.UserData
{
	/// <summary>
	/// An entry of QuestGeneratorConfig.timeTriggerQuests. The game reads none of its values yet.
	/// </summary>
	public class TimeTrigger
	{
	}
}
