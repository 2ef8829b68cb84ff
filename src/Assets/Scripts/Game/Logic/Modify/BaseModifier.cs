/*
 * Pairs one modifier config with the decor id that owns it, and exposes the config's type,
 * operation, priority and target id so a controller can filter, order and apply it.
 */
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.Logic.Modify
{
	public class BaseModifier
	{
		protected ModifierConfig config;
		protected int decorId;

		public BaseModifier(ModifierConfig config, int decorId)
		{
			this.config = config;
			this.decorId = decorId;
		}

		public virtual int GetParam(float param)
		{
			// Scales, shifts, then truncates toward zero. For example, param 10 with multiplier
			// 1.5 and incrementer 2 gives 17, and param 3 with multiplier 0.5 and incrementer 0
			// gives 1.
			return (int)(param * config.multiplier + config.incrementer);
		}

		public int GetPriority()
		{
            return config.priority;
        }

        public int DecorId
        {
			get
			{
				return decorId;
			}
		}

		public ModifierId GetType()
		{
			return config.type;
		}

		public OperationType GetOperation()
		{
			return config.operation;
		}

		public int GetAffectedID()
		{
			return config.affectedID;
		}
	}
}
