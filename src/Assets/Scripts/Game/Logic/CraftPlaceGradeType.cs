/*
 * Lists the three grade kinds of a craft place: size, tier and speed.
 */
namespace Assets.Scripts.Game.Logic
{
    public enum CraftPlaceGradeType
    {
        size,
        tier,
        speed
    }
}
