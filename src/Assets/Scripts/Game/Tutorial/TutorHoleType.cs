/*
 * The explicit values 0 and 1 fix the number stored for each mask cutout shape.
 */
namespace Assets.Scripts.Game.Tutorial
{
    public enum TutorHoleType
    {
        Rect = 0,
        Circle = 1
    }
}
