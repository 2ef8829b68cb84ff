/*
 * Loads localization from the named CSV file synchronously and finishes right away.
 */
namespace Assets.Scripts.Engine.MacroCommands
{
	using Assets.Scripts.Game.Locale;

	public class InitLocaleCommand : BaseCommand
	{
		public override void Start()
		{
			Locale.Instance.Init("Localization.csv");

			Finish();
		}
	}
}
