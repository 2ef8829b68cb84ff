/*
 * Customization kinds; MeshTexture shares Color's value and is handled alike.
 */
namespace Assets.Scripts.Game.CarCustomization
{
	public enum CustomizeType
	{
		Color,
		BodyDetail,
		UniqueTexture,

		MeshTexture = Color
	}
}
