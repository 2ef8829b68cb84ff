/*
 * Persisted list of car customization items the player may use, each identified by an id and type
 * pair. It is serialized with LitJson, and a dirty flag is read by the saver through NeedSave and
 * cleared by MarkAsSaved.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.CarCustomization;
using LitJson;

namespace Assets.Scripts.Game.UserData
{
	public class CarCustomizationData : IUserData
	{
		private bool needSave;
		
		public List<OneCarCustomizeData> customizeData = new List<OneCarCustomizeData>();
		
		public string ToJson()
		{
			JsonWriter writer = new JsonWriter {PrettyPrint = false};
			JsonMapper.ToJson(this, writer);
			return writer.ToString();
		}

		public void FromJson(string data)
		{
			// After LitJson fills the list, each non-null entry calls FillData with its own Id and
			// type, to rebuild whatever FillData derives from them.
			JsonMapper.ToObject(data, this);
			
			for (int i = 0; i < customizeData.Count; i++)
			{
				if (customizeData[i] != null) 
				{
					customizeData[i].FillData(customizeData[i].Id, customizeData[i].type);
				}
			}
		}

		public bool NeedSave()
		{
			return needSave;
		}

		public void MarkAsSaved()
		{
			needSave = false;
		}
		
		public void Invalidate()
		{
			needSave = true;
		}

		public void AddCustomizeElement(int id, CustomizeType type)
		{
			// A duplicate id and type pair is not added again, but Invalidate still marks the data
			// dirty.
			OneCarCustomizeData oneCarCustomizeData = customizeData.FirstOrDefault(item => item.Id == id && item.type == type);

			if (oneCarCustomizeData == null)
			{
				oneCarCustomizeData = new OneCarCustomizeData(id, type);
				customizeData.Add(oneCarCustomizeData);
			}

			Invalidate();
		}

		/// <summary>
		/// An item counts as usable exactly when an entry with the same id and type exists.
		/// </summary>
		public bool CanUseItem(int id, CustomizeType type)
		{
			OneCarCustomizeData oneCarCustomizeData = customizeData.FirstOrDefault(item => item.Id == id && item.type == type);

			return oneCarCustomizeData != null;
		}
	}
}
