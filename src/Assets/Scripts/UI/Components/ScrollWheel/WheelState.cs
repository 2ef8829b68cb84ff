/*
 * Enum of six wheel states. Of these, ScrollWheel's drawing only distinguishes LockOut.
 */
namespace Assets.Scripts.UI.Components.ScrollWheel
{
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
