/*
 * Holds a single public slot id, with no other state or behavior.
 */
namespace Assets.Scripts.Game.Logic
{
    public class CreatedCarItem
    {
        public int slotId;
    }
}
