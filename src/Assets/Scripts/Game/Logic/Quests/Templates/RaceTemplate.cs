/*
 * Holds the data of a race quest: race kind, difficulty, time, entry price, general params, the
 * places list and rewards keyed by place ranges. GetRewardByPlace turns a finishing place into a
 * reward.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public class RaceTemplate : BaseTemplate
    {
        public RaceType raceType;
        public RaceDificultly difficultly;
        public int raceTime;
        public UseResource price;
        public GeneralOneRaceParams raceParams;
        public List<OneRacePlace> places = new List<OneRacePlace>();
        public List<OneRaceReward> rewards = new List<OneRaceReward>();

        public int targetCarID = -1;

        public RaceTemplate()
        {
        }

        public RaceTemplate(QuestTrigger trigger, QuestType type, int duration, int waiting)
            : base(trigger, type, duration, waiting)
        {
        }

        /// <summary>
        /// Picks the first reward whose inclusive min–max range holds the place, so list order
        /// settles overlaps. With ranges 1–1 and 2–3, place 3 gets the second reward. Place 4 gets
        /// a zero-count resource of the price's type, or of the default type when price is null.
        /// </summary>
        public UseResource GetRewardByPlace(int place)
        {
            foreach (var reward in rewards)
            {
                if (place >= reward.minPlace && place <= reward.maxPlace)
                {
                    return reward.reward;
                }
            }

            return new UseResource { type = price != null ? price.type : default(TypeResources), count = 0 };
        }
    }
}
