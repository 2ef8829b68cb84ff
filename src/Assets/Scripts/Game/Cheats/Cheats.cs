/*
 * Declares an empty Cheats class with no members.
 */
namespace Assets.Scripts.Game.Cheats
{
    class Cheats
    {
    }
}
