namespace Assets.Scripts.Game.Logic
{
	/// <summary>
	/// Device memory class from SystemInfo.systemMemorySize; ordered LOW &lt; MID &lt; HIGH (compared as int).
	/// </summary>
	public enum MemoryType
	{
		LOW = 0,
		MID = 1,
		HIGH = 2
	}
}
