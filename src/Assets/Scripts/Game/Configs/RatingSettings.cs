/*
 * Holds rating configuration: user pools for the rating lists, settings for a fake and a global
 * rating, and score-interval tables. Two helpers pick random users with distinct pictures and find
 * the interval a score falls into.
 */
using System.Collections.Generic;
namespace Assets.Scripts.Game.Configs
{
    public class RatingSettings
    {
        public List<RatingUser> ruUsers;
        public List<RatingUser> enUsers;

        public BaseRatingSetting fakeRating;
        public List<GenerateintervalItem> fakeGenIntervals;

        public List<GenerateintervalItem> moveFakeUp;
        public List<GenerateintervalItem> moveFakeDown;

        public BaseRatingSetting globalRating;
        public List<GenerateintervalItem> upGlobalMove;
        public List<GenerateintervalItem> downGlobalMove;

        /// <summary>
        /// Picks up to count users at random from userList so that no two share a picture. count is
        /// first capped at the number of distinct pictures so the loop can finish; e.g. 5 users
        /// with 3 distinct pictures and count 4 yield 3 users.
        /// </summary>
        public List<RatingUser> GetEnRatingUsers(List<RatingUser> userList, int count)
        {
            List<RatingUser> returnList = new List<RatingUser>();
            HashSet<string> pictures = new HashSet<string>();
            foreach (RatingUser u in userList)
                pictures.Add(u.picture);
            if (count > pictures.Count)
                count = pictures.Count;
            while (returnList.Count < count)
            {
                // Random.Range with int bounds excludes the upper bound, so ind is always a valid
                // index; a draw whose picture is already taken is discarded and retried.
                int ind = UnityEngine.Random.Range(0, userList.Count);
                RatingUser usr = userList[ind];

                bool userAdded = false;
                for (int i = 0; i < returnList.Count; i++)
                    if (returnList[i].picture == usr.picture)
                    {
                        userAdded = true;
                        break;
                    }

                if (!userAdded)
                    returnList.Add(usr);
            }
            return returnList;
        }

        /// <summary>
        /// Returns the first item whose inclusive range min..max contains score, so list order
        /// decides overlaps; e.g. items 0–99 and 100/-1 give the second item for 250. With no match
        /// it returns the last item if returlLast is set, else null.
        /// </summary>
        public GenerateintervalItem GetIntervalItem(List<GenerateintervalItem> intervallist, int score, bool returlLast = false)
        {
            for (int i = 0; i < intervallist.Count; i++)
            {
                if (intervallist[i].max != -1)
                {
                    if (score >= intervallist[i].min && score <= intervallist[i].max)
                        return intervallist[i];
                }
                else
                {
                    if (score >= intervallist[i].min)
                        return intervallist[i];
                }
            }
            if (returlLast)
            {
                return intervallist[intervallist.Count - 1];
            }
            return null;
        }
    }
    public class RatingUser
    {
        public string name;
        public string picture;
    }

    public class BaseRatingSetting
    {
        public int size;
        public int startPosition;
        public int endPosition;

        public int updateSession;

        public int enUsers;

        public float hoursMin;
        public float hoursMax;

        public float rotationIntervalMin;
        public float rotationIntervalMax;
    }

    public class GenerateintervalItem
    {
        public int min;

        /// <summary>
        /// Inclusive upper bound for GetIntervalItem; -1 leaves the interval open upward.
        /// </summary>
        public int max;

        public int bigAddValue;

        public int smallAddValue;

        public int changeValue;

    }
}
