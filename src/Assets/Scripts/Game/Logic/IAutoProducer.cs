/*
 * Contract for producers that are advanced by elapsed time and also register events.
 */
namespace Assets.Scripts.Game.Logic
{
    public interface IAutoProducer
    {
        void UpdateByTime(double time);

        void AddEvents();
    }
}
