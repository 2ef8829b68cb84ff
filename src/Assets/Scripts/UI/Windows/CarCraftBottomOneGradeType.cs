/*
 * Three grade kinds: capacity, time and tier.
 */
namespace Assets.Scripts.UI.Windows
{
    public enum CarCraftBottomOneGradeType
    {
        capacity,
        time,
        tier
    }
}
