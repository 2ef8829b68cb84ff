namespace Assets.Scripts.UI.Windows
{
	/// <summary>The param a car-craft grade block (CarCraftBottomOneGradeBlock) upgrades.</summary>
	public enum CarCraftBottomOneGradeType
	{
		capacity,
		time,
		tier
	}
}
