/*
 * Plain modifier settings read from data; when unset, multiplier is 1.0 and affectedID is -1.
 */
using Assets.Scripts.Game.Logic.Modify;

namespace Assets.Scripts.Game.Configs
{
    public class ModifierConfig
    {
        public int              priority;
        public ModifierId       type;
        public int              incrementer;
        public OperationType    operation;
        public float multiplier = 1.0f;
        public int affectedID = -1;
    }
}
