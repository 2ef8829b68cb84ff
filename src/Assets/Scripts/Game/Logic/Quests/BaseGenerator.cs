/*
 * Abstract quest generator with one build method and a weight defaulting to 1.
 */
namespace Assets.Scripts.Game.Logic.Quests
{
    public abstract class BaseGenerator
    {
        public abstract void GenerateQuest(QuestController controller,QuestFactory factory);
        public float weight = 1.0f;
    }
}
