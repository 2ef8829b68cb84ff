namespace Assets.Scripts.Game.UserResources
{
	/// <summary>
	/// The player's currencies and counters kept by ResourceController.
	/// </summary>
	public enum TypeResources
	{
		Money,
		Credits,
		Details,
		Energy,
		CoinADS
	}
}
