namespace Assets.Scripts.UI.Components.ScrollWheel
{
	/// <summary>State shown by one item of a ScrollWheel: a car-craft slot (Empty/Progress/Full),
	/// a garage place (Normal/Temporary) or a place that is not bought yet (LockOut).</summary>
	public enum WheelState
	{
		Normal,
		Empty,
		Progress,
		Full,
		Temporary,
		LockOut
	}
}
