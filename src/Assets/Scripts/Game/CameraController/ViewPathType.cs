namespace Assets.Scripts.Game.CameraController
{
	public enum ViewPathType
	{
		ToPlayer,
		ToCrafting1,
		ToCrafting2,
		Shop1,
		ToUnit,
		ToCustomizePlace,
		CollectionPlace,
		Office = ToPlayer,   // the player's office: the tap window shows there (TapButtonWindow), the bottom panel goes there (AnimatorItem)
		Main = ToPlayer,     // the main screen's HUD shows there: the quest map (QuestPanelWindow) and the boss panels
		Left = ToPlayer,
		MainMenu1 = 10,
		FromMain0ToShop1 = ToPlayer
	}
}
