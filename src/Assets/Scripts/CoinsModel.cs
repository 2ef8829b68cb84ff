/*
 * Coin-amount range test: a negative minCoins or maxCoins disables that side, and both bounds are
 * inclusive, so 0..10 accepts 0 and 10.
 */
namespace Assets.Scripts
{
    public class CoinsInterval
    {
        public float minCoins = -1f;
        public float maxCoins = -1f;


        public bool IsInCoinsRange(float value)
        {
            if (minCoins >= 0 && value < minCoins)
            {
                return false;
            }

            if (maxCoins >= 0 && value > maxCoins)
            {
                return false;
            }

            return true;
        }
    }
}
