namespace Assets.Scripts.UI.WindowManager
{
	/// <summary>
	/// Id under which each window registers in WindowManager and is opened.
	/// Stored as int by callers (serialized windows, push payloads, DailyBonusWindow opens 13 = MessageBox).
	/// </summary>
	public enum WindowId
	{
		BottomPanel = 0,
		MainLeftButtonsWindow = 1,
		TapButtonWindow = 2,
		CarCraftBottomHUD = 3,
		CarCraftRightHUD = 4,
		CarShopHUD = 5,
		QuestPanelWindow = 6,
		RightBossWindow = 7,
		LeftBossWindow = 8,
		BankWindow = 9,
		CarCraft = 10,
		CarCraftTierWIndow = 11,
		DetailCarWindow = 12,
		MessageBox = 13,
		CraftParamWindow = 14,
		QuestWindow = 15,
		Managers = 16,
		UnitStoreWindow = 17,
		ConfirmAccount = 18,
		CongratulationWindow = 19,
		CustomizeWindow = 20,
		DailyBonus = 21,
		DecorStore = 22,
		NewCarWindow = 23,
		OfferWindow = 24,
		RateQuestion = 25,
		SellCarWindow = 26,
		ShopOneCar = 27,
		SyncAccounts = 28,
		UpgradeLocation = 29,
		MiniBank = 30,
		CraftWindow = 31,
		SelectTierWindow = 32,
		StorageWindow = 33,
		StorageButtonWindow = 34,
		PlayerWindow = 35,
		CollectionWindow = 36,
		Settings = 37,
		CarShopWindow = 38
	}
}
