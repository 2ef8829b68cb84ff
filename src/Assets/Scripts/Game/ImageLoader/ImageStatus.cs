/*
 * Two outcomes: Loaded = 0, which is the default value, and Error = 1.
 */
namespace Assets.Scripts.Game.ImageLoader
{
	public enum ImageStatus
	{
		Loaded,
		Error
	}
}
