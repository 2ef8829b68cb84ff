/*
 * Three memory levels, numbered 0 to 2 from low to high.
 */
namespace Assets.Scripts.Game.Logic
{
    public enum MemoryType
    {
        LOW = 0,
        MID = 1,
        HIGH = 2
    }
}
