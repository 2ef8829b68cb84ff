namespace Assets.Scripts.Game.Configs
{
	/// <summary>A config object (unit, manager) whose grade params affect the given grade lock types.</summary>
	public interface IAffectorObject
	{
	}
}
