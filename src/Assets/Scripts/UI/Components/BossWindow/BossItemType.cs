namespace Assets.Scripts.UI.Components.BossWindow
{
	/// <summary>What a side-panel item of the boss windows offers (the left panel: Grade, Video; the right one: Action, Social).</summary>
	public enum BossItemType
	{
		Action,
		Grade,
		Social,
		Video
	}
}
