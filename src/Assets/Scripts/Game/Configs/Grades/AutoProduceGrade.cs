/*
 * One auto-produce level from JSON; AutoProduceSettings.ConvertAll copies each of its four numbers
 * into a separate list.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Configs.Grades
{
    public class AutoProduceGrade : OneGrade
    {
        public int          workingTime;
        public int          cooldownTime;
        public int          produceTime;
        public int          detailsCount;
    }
}
