/*
 * One video round: views allowed and the cooldown after them.
 */
namespace Assets.Scripts.Game.Logic
{
    public class VideoInterval
    {
        public int cooldown;
        public int count;
    }
}
