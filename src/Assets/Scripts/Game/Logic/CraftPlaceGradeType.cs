namespace Assets.Scripts.Game.Logic
{
	/// <summary>The param a craft-place grade row (OneCraftPlaceGrade) upgrades.</summary>
	public enum CraftPlaceGradeType
	{
		size,
		tier,
		speed
	}
}
