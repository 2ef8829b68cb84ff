namespace Assets.Scripts.Game.UI.Emitter
{
	/// <summary>
	/// What an emitted "+N" flies for.
	/// </summary>
	public enum EmitterType
	{
		Detail
	}
}
