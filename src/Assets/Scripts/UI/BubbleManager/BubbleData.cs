/*
 * Empty abstract base class with no members, usable only through derived types.
 */
namespace Assets.Scripts.UI.BubbleManager
{
	public abstract class BubbleData
	{
	}
}
