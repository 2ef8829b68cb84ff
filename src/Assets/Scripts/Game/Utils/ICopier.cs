namespace Game.Utils
{
	/// <summary>
	/// A config entry that can take over the values of another one (config editor copy/paste).
	/// </summary>
	public interface ICopier
	{
	}
}
