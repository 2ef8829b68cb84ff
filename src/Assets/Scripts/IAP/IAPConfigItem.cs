/*
 * Describes one real-money pack from config: store ids, texts, price, discount and content
 * entries. Both count methods add up every matching entry, so repeated entries sum and null
 * content gives 0. The resource overload counts only NewResource entries of that resource.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.IAP
{
	public class IAPConfigItem
	{
		[UniqueField(offset = 0)]
		public int id;
		public string bundleId;
		public List<PackContent> content;
		public string title;
		public string description;
		public float price;
		public float value;
		public string AnalyticsType;
		public string samsungId;
		public float discount;

		public IAPConfigItem() { }

		public int GetCountContent(IAPType type)
		{
			var result = 0;
			if (content != null)
			{
				for (int i = 0; i < content.Count; i++)
				{
					if (content[i].type == type)
						result += content[i].count;
				}
			}
			return result;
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
