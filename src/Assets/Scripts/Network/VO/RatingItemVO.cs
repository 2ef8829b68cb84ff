/*
 * Immutable pair of a suid and a score, set in the constructor; RatingRequestVO holds a list of
 * these.
 */
namespace Assets.Scripts.Network.VO
{
    public class RatingItemVO
    {
        private string suid;
        private int score;

        public RatingItemVO(string suid, int score)
        {
            this.suid = suid;
            this.score = score;
        }

        public string Suid
        {
            get { return suid; }
        }

        public int Score{
            get { return score; }
        }

    }
}
