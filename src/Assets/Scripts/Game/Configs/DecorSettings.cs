/*
 * Decor item settings, each with name, prefab, price, icon and modifiers, plus a lookup of an
 * item's modifiers by Id.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Configs
{
	public class DecorSettings
	{
		public List<OneDecoreSetting> decorItems;

		public DecorSettings()
		{

		}

		/// <summary>
		/// Scans in list order and returns the modifiers of the first item whose Id equals decorId,
		/// or null when no item has it.
		/// </summary>
		public List<ModifierConfig> GetModifierList(int decorId)
		{
			for(int i = 0; i < decorItems.Count; i++)
			{
				if(decorItems[i].Id == decorId)
				{
					return decorItems[i].modifiers;
				}
			}

			return null;
		}
	}

	public class OneDecoreSetting
	{
		[UniqueField]
		public int Id;
		public string name;
		public string prefabName;
		public int price;
		public string icon;
		public List<ModifierConfig> modifiers;

		public OneDecoreSetting()
		{
		}
	}
}
