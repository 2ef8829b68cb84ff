namespace Assets.Scripts.Game.Controlls
{
	/// <summary>The param an inventory grade row (OneInventoryGrade) upgrades.</summary>
	public enum InventoryGrades
	{
		capacity,
		tier
	}
}
