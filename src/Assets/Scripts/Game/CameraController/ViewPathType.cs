namespace Assets.Scripts.Game.CameraController
{
	/// <summary>
	/// Camera view points of the garage (ViewPath components register under these).
	/// </summary>
	public enum ViewPathType
	{
		ToPlayer,
		ToCrafting1,
		ToCrafting2,
		Shop1,
		ToUnit,
		ToCustomizePlace,
		CollectionPlace,
		Left,
		Main,
		Office,
		MainMenu1,
		FromMain0ToShop1
	}
}
