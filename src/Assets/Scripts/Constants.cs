/// <summary>
/// Groups constants used across the game: object tag strings, preference key names, a resource and
/// a bundle name, a quest tree version, a pair of analytics event names and config resource paths.
/// ConfigFiles builds each path by joining a shared folder prefix with a file name, and its nested
/// PowerUps class extends that prefix by one folder. All values are compile-time constants, so
/// every value is fixed at build time.
/// </summary>
public static class Constants
{
	#region Tags

	/// <summary>
	/// Each value is compared as a plain string, so a change in spelling or case gives a different
	/// tag.
	/// </summary>
	public static class Tags
	{
		public const string WORKPLACE = "Workplace";
		public const string CHASSIS_CRAFT_PLACE = "ChassisCraftPlace";
		public const string BODY_CRAFT_PLACE = "BodyCraftPlace";
		public const string ENGINE_CRAFT_PLACE = "EngineCraftPlace";
		public const string UNIT_WORK_PLACES = "UnitWorkPlaces";
		public const string CAR_CRAFT_PLACE = "CarCraftPlace";
		public const string DECOR_ITEM = "DecorItem";
		public const string PLAYER = "Player";
		public const string MANAGER = "Manager";
		public const string CarOnCraftPlace = "CarOnCraftPlace";
	}

	#endregion

	#region PlayerPrefs

	/// <summary>
	/// These names are keys for stored values, so renaming one means data saved under the old key
	/// is no longer read through it.
	/// </summary>
	public static class PrefNames
	{
		public const string CHECK_AWARD = "CHECK_AWARD";
		public const string COMPLETE_BLOCK_SHEME = "COMPLETE_BLOCK_SHEME";
		public const string COMPLETE_SYNC = "COMPLETE_SYNC";
		public const string CURRENT_LOCALE = "CURRENT_LOCALE";
		public const string SOCIAL_USER_ID = "SOCIAL_USER_ID";
		public const string S_ACCESS_TOKEN = "S_ACCESS_TOKEN";
		public const string ACCESS_TOKEN = "ACCESS_TOKEN";
		public const string APP_ID = "APP_ID";
	}

	#endregion

	#region Bundles

	public static class ResourceName
	{
		public const string LEVEL = "level";
	}

	public static class Bundles
	{
		public const string Decor = "decor";
	}

	#endregion

	#region Quests

	public static class Quests
	{
		/// <summary>
		/// A plain integer version for the quest tree, compared as a number rather than as a
		/// string.
		/// </summary>
		public const int CurrentTreeVersion = 1;
	}

	#endregion

	#region Analytics

	/// <summary>
	/// Shares its name with the analytics SDK class, which is why the SDK is reached through
	/// global:: elsewhere.
	/// </summary>
	public static class GameAnalytics
	{
		public static class GAEvents
		{
			public const string Collectionreward_received = "Collectionreward_received";
			public const string Collectionreward_get = "Collectionreward_get";
		}
	}

	#endregion

	#region Configs

	public static class ConfigFiles
	{
		/// <summary>
		/// The trailing slash lets names be appended directly: GeneralConfig becomes
		/// "Configs/GeneralConfig".
		/// </summary>
		private const string Folder = "Configs/";

		public const string GeneralConfig = Folder + "GeneralConfig";
		public const string RatingConfig = Folder + "RatingConfig";
		public const string PlayerConfig = Folder + "PlayerConfig";
		public const string InventoryConfig = Folder + "InventoryConfig";
		public const string UnitsConfig = Folder + "UnitsConfig";
		public const string DecorConfig = Folder + "DecorConfig";
		public const string CraftPlaceConfig = Folder + "CraftPlaceConfig";
		public const string CarCraftConfig = Folder + "CarCraftConfig";
		public const string LocationConfig = Folder + "LocationConfig";
		public const string ShopCarsConfig = Folder + "ShopCarsConfig";
		public const string ManagersConfig = Folder + "ManagersConfig";
		public const string QuestGeneratorConfig = Folder + "QuestGeneratorConfig";
		public const string LockDescription = Folder + "LockDescription";
		public const string CustomizeCar = Folder + "CustomizeCar";
		public const string UserStories = Folder + "UserStories";
		public const string Interstitial = Folder + "Interstitial";
		public const string VideoReward = Folder + "VideoReward";
		public const string IAP = Folder + "IAP";
		public const string LocaleKeyWord = Folder + "LocaleKeyWord";
		public const string TutorialConfig = Folder + "TutorialConfig";
		public const string CollectionsConfig = Folder + "CollectionsConfig";
		public const string Advertisement = Folder + "Advertisement";
		public const string PushNotificationConfig = Folder + "PushNotificationConfig";
		public const string SocialConfig = Folder + "SocialConfig";
		public const string BuildConfig = Folder + "BuildConfig";
		public const string LocalizationConfig = Folder + "LocalizationConfig";
		public const string DailyBonusConfig = Folder + "DailyBonusConfig";
		public const string ResourceConfig = Folder + "ResourceConfig";
		public const string WindowManagerConfig = Folder + "WindowManagerConfig";
		public const string FreeActivitiesConfig = Folder + "FreeActivitiesConfig";
		public const string AnalyticsConfig = Folder + "AnalyticsConfig";
		public const string RateConfig = Folder + "RateConfig";

		public static class PowerUps
		{
			/// <summary>
			/// Hides the outer Folder, so the outer one is named explicitly; AutoProduce becomes
			/// "Configs/PowerUps/AutoProduce".
			/// </summary>
			private const string Folder = ConfigFiles.Folder + "PowerUps/";

			public const string AutoProduce = Folder + "AutoProduce";
			public const string TapBoost = Folder + "TapBoost";
			public const string UnitBoost = Folder + "UnitBoost";
			public const string OnceOnlyBoost = Folder + "OnceOnlyBoost";
			public const string PressHold = Folder + "PressHold";
		}
	}

	#endregion
}
