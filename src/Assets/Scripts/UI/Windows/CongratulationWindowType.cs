namespace Assets.Scripts.UI.Windows
{
	/// <summary>
	/// What the congratulation window congratulates on.
	/// </summary>
	public enum CongratulationWindowType
	{
		GradeLocation,
		HiredUnit,
		HiredManager
	}
}
