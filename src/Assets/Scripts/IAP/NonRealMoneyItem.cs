/*
 * A pack bought with in-game resources: price and resPrice give its cost, and content gives its
 * rewards. GetPack returns the first entry of a type or null and needs non-null content.
 * GetCountContent sums NewResource entries of one resource and returns 0 when content is null.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.IAP
{
	public class NonRealMoneyItem
	{
		[UniqueField(offset = 0)]
		public int id;

		public int price;
		public UseResource resPrice; 
		public List<PackContent> content;
		public string title;
		public string description;
		public NonRealMoneyItem() { }
		public PackContent GetPack(IAPType type)
		{
			return content.FirstOrDefault(item => item.type == type);
		}
		public int GetCountContent(TypeResources resource)
		{
			var result = 0;
			if (content != null)
			{
				for (int i = 0; i < content.Count; i++)
				{
					if (content[i].type == IAPType.NewResource && content[i].typeResource == resource)
						result += content[i].count;
				}
			}
			return result;
		}
	}
}
