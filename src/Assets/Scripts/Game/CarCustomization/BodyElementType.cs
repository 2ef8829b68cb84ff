/*
 * Body part kinds whose names double as car slot templates.
 */
namespace Assets.Scripts.Game.CarCustomization
{
	public enum BodyElementType
	{
		spoiler
	}
}
