namespace Assets.Scripts.IAP
{
	/// <summary>
	/// iOS StoreKit wrapper of the store facade (MonetizationManager). The game is built for Google Play,
	/// where the purchases go through IABManager, so the StoreKit side holds no state of its own.
	/// </summary>
	public class SKManager
	{
		private static SKManager instance;

		public static SKManager Instance
		{
			get { return instance ?? (instance = new SKManager()); }
		}

		private SKManager()
		{
		}
	}
}
