/*
 * Holds a rating result: a rank, a score and a list of RatingItemVO entries. Rank and score are
 * fixed at construction, while Scores can be replaced. The list is stored by reference, so later
 * changes made by the caller show through.
 */
using System.Collections.Generic;


namespace Assets.Scripts.Network.VO
{
    public class RatingRequestVO
    {
        private int rank;
        private int score;
        private List<RatingItemVO> scores;

        public RatingRequestVO(int rank, int score, List<RatingItemVO> scores)
        {
            this.rank = rank;
            this.score = score;
            this.scores = scores;
        }

        public int Score
        {
            get { return score; }
        }

        public int Rank
        {
            get { return rank; }
        }

        public List<RatingItemVO> Scores
        {
            get { return scores; }
            set { scores = value; }
        }
    }
}
