/*
 * Builds a plain BaseModifier from a config and its owning decor id; every config produces the
 * same modifier class.
 */
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.Logic.Modify
{
	public class ModifierFactory
	{
		public ModifierFactory()
		{
		}

		public BaseModifier Create(int decorId, ModifierConfig config)
		{
			BaseModifier modifier = null;

            modifier = new BaseModifier(config, decorId);
			return modifier;
		}
	}
}
