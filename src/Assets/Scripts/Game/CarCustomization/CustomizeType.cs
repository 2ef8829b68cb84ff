namespace Assets.Scripts.Game.CarCustomization
{
	public enum CustomizeType
	{
		Color,
		BodyDetail,
		UniqueTexture,

		/// <summary>
		/// The customize window's name for the paint (it lists, applies and discards colors under it):
		/// the same value as Color.
		/// </summary>
		MeshTexture = Color
	}
}
