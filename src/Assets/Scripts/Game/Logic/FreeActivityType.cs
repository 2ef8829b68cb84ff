namespace Assets.Scripts.Game.Logic
{
	/// <summary>Activities that FreeActivitiesController can give for free (FreeActivitiesConfig, FreeActivitiesData).</summary>
	public enum FreeActivityType
	{
		PlayerGrade,
		UnitHire,
		ManagerHire,
		ManagerGrade,
		SkipCraftTimer
	}
}
