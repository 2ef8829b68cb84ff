namespace Assets.Scripts.Game.Logic.UserData
{
	/// <summary>
	/// QuestGeneratorConfig.cheatTrigger. The game reads none of its values yet.
	/// </summary>
	public class CheatTrigger
	{
	}
}
