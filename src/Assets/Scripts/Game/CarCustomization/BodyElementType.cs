namespace Assets.Scripts.Game.CarCustomization
{
	/// <summary>
	/// The body parts a car model is assembled from (the templates of CraftModels).
	/// </summary>
	public enum BodyElementType
	{
		spoiler
	}
}
