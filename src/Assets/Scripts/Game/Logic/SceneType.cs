namespace Assets.Scripts.Game.Logic
{
	/// <summary>
	/// Scene kinds GameController groups registered scene objects by. No value is named in code.
	/// </summary>
	public enum SceneType
	{
	}
}
