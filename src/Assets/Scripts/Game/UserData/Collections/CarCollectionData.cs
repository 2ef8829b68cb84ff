/*
 * Collection entry holding a car id and whether the player has yet to view it.
 */
namespace Assets.Scripts.Game.UserData.Collections
{
    public class CarCollectionData
    {
        public int carId;
        public bool isNew;
    }
}
