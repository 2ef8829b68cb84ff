/*
 * Lazily created singleton with no further state or behaviour.
 */
namespace Assets.Scripts.IAP
{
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
