namespace Assets.Scripts.UI.Components
{
	/// <summary>The info balloon (BalloonManager.OpenInfoBaloon): a Balloon that shows only its title text, without lock rows.</summary>
	public class InfoBaloon : Balloon
	{
		public void Open(string token, BallonDirection direction)
		{
			Open(token, null, null, direction);
		}
	}
}
