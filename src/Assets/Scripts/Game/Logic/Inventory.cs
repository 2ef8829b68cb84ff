/*
 * Tracks the player's stored details and cars in persisted inventory data and enforces a capacity
 * that grows through paid or free grade levels. The constructor wraps the saved size and tier
 * levels in GradeParam objects. Their GradeToLevel callbacks replay one grade step per level
 * through GradeSizeInventory and GradeTearInventory. Adding checks the total unit count against
 * size.GetValue(), and removal of details goes through the data object. A purchase may push the
 * count above capacity; the excess is recorded in OvercapInventoryCount and reduced by later paid
 * size grades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.UserData;

namespace Assets.Scripts.Game.Logic {
	class Inventory {
		public event Action OnInventorySizeGrade;
		public Action<CustomResourceType> OnDetailSale;
		public Action OnInventorySizeOrCountChange;


		InventoryData data;
		GradeParam size;
		GradeParam _tier;

		InventoryConfig config;

		/// <summary>
		/// How far a bought addition went over capacity. Set by AddItem, lowered by
		/// DecrementOvercap, and never below zero.
		/// </summary>
		public int OvercapInventoryCount { get; private set; }

		public Inventory() {
			data = GameController.UserData.inventoryData;
			config = GameController.ConfigManager.InventoryConfig;
			// Capacity comes from the base size, the size grade table and the inventory size
			// modifier. Only size.GetValue() is used as the limit below.
			size = new GradeParam(data.sizeGradeLevel, GradeLockType.InventorySize, config.baseSize, config.sizeGrades,Modify.ModifierId.InventorySizeModifier);
			size.GradeToLevel += SizeOnGradeToLevel;

			_tier = new GradeParam(data.tearGradeLevel, GradeLockType.InventoryTear, config.startTearLevel, config.tearGrades);
			_tier.GradeToLevel += TierOnGradeToLevel;
		}

		/// <summary>
		/// Applies count grade steps one at a time. Every step re-checks the max level and locks,
		/// and re-checks the price unless it is free.
		/// </summary>
		private void TierOnGradeToLevel(int count, bool free) {
			for (int i = 0; i < count; i++) {
				GradeTearInventory(free);
			}
		}

		private void SizeOnGradeToLevel(int count, bool free) {
			for (int i = 0; i < count; i++) {
				GradeSizeInventory(free);
			}
		}

		public bool AddItem(int id, CustomResourceType type) {
			return AddItem(id, 1, type);
		}

		/// <summary>
		/// Capacity counts units, not distinct entries. Example: capacity 20, 18 held, count 5
		/// gives balance -3. A normal add returns false and changes nothing. A bought add sets
		/// OvercapInventoryCount to 3 and still stores all 5. The overcap value is overwritten, not
		/// added to.
		/// </summary>
		public bool AddItem(int id, int count, CustomResourceType type, bool isBought = false) {
			int inventoryFullness = GetInventoryFullness();
			inventoryFullness += count;


			int balance = size.GetValue() - inventoryFullness;

			if (balance >= 0) {

				AddItemToList(data.items, id, count, type);
				GameController.QuestController.CheckQuest(QuestTrigger.CraftDetail);
				return true;
			} else {
				if (isBought) {
					OvercapInventoryCount = balance * (-1);
					AddItemToList(data.items, id, count, type);
					GameController.QuestController.CheckQuest(QuestTrigger.CraftDetail);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Strict comparison: true only when at least one more unit fits.
		/// </summary>
		public bool IsCanAddToInventory() {
			return GetInventoryFullness() < size.GetValue();
		}

		/// <summary>
		/// Inclusive comparison: true when count units fit exactly. Count 0 is true whenever the
		/// inventory is not over capacity.
		/// </summary>
		public bool IsCanAddToInventory(int count) {
			return GetInventoryFullness() + count <= size.GetValue();
		}

		public InventoryData Data {
			get { return data; }
		}

		public GradeParam Size {
			get { return size; }
		}
		public GradeParam Tier {
			get { return _tier; }
		}

		public InventoryConfig Config {
			get { return config; }
		}

		/// <summary>
		/// Merges into an existing entry with the same id and type or creates one, then persists
		/// and raises the change event.
		/// </summary>
		void AddItemToList(ICollection<OneCustomResourceData> items, int id, CustomResourceType type) {
			OneCustomResourceData itemData = items.FirstOrDefault(item => item.Id == id && item.type == type);
			if (itemData == null) {
				itemData = new OneCustomResourceData(id, type);
				items.Add(itemData);
			}

			itemData.count++;
			data.Invalidate();
			OnInventorySizeOrCountChange.SafeInvoke();
		}

		void AddItemToList(ICollection<OneCustomResourceData> items, int id, int count, CustomResourceType type) {
			OneCustomResourceData itemData = items.FirstOrDefault(item => item.Id == id && item.type == type);
			if (itemData == null) {
				itemData = new OneCustomResourceData(id, type);
				items.Add(itemData);
			}
			itemData.count += count;
			data.Invalidate();
			OnInventorySizeOrCountChange.SafeInvoke();
		}

		/// <summary>
		/// Filters on the type of each entry's data and returns a new list. GetResources below
		/// returns the stored list itself, so changing that list changes inventory data.
		/// </summary>
		public List<OneCustomResourceData> GetResourcesByType(CustomResourceType type) {
			List<OneCustomResourceData> list = new List<OneCustomResourceData>();
			for (int i = 0; i < data.items.Count; i++) {
				if (data.items[i].data.type == type) {
					list.Add(data.items[i]);
				}
			}

			return list;
		}

		public List<OneCustomResourceData> GetResources() {
			return data.items;
		}

		/// <summary>
		/// Sum of unit counts across all entries; this is the value capacity is compared against.
		/// </summary>
		public int GetInventoryFullness() {
			int count = 0;
			for (int i = 0; i < data.items.Count; i++) {
				count += data.items[i].count;

			}

			return count;
		}

		/// <summary>
		/// Count of the first entry matching id and type, or 0 when none is held.
		/// </summary>
		public int GetCountDetails(int detailId, CustomResourceType type) {
			for (int i = 0; i < data.items.Count; i++) {
				if (detailId == data.items[i].Id && data.items[i].type == type) {
					return data.items[i].count;
				}
			}

			return 0;
		}

		public OneCustomResourceConfig GetDescResource(int detailId, CustomResourceType type) {
			for (int i = 0; i < data.items.Count; i++) {
				if (detailId == data.items[i].Id && data.items[i].type == type) {
					return data.items[i].data;
				}
			}

			return null;
		}

		public int GetCountTierDetails(int tier) {
			int count = 0;
			for (int i = 0; i < data.items.Count; i++) {
				if (data.items[i].data.tier == tier) {
					count += data.items[i].count;
				}
			}

			return count;
		}


		public void RemoveDetailFromInventory(int detailId, CustomResourceType type, int count) {
			data.UseItem(detailId, type, count);

			data.Invalidate();
		}

		/// <summary>
		/// Grades only when the next level exists and all its locks are unlocked; otherwise nothing
		/// happens. Free grades apply immediately and return before the overcap adjustment. Paid
		/// grades spend the next level's price if it is affordable. If not, the mini bank opens
		/// with that price and the method returns.
		/// </summary>
		public void GradeSizeInventory(bool free) {

			if ((data.sizeGradeLevel + 1) <= config.sizeGrades.GetMaxGrade() &&
			    GameController.GradeController.IsUnlockAll(config.sizeGrades.GetByGradeLevel(data.sizeGradeLevel + 1).locks)) {
				var price = config.sizeGrades.GetByGradeLevel(data.sizeGradeLevel + 1).gradePrice;
				
				if (free) {
					data.sizeGradeLevel++;
					data.Invalidate();
					size.UpdateLevel(data.sizeGradeLevel);
					OnInventorySizeOrCountChange.SafeInvoke();

					OnInventorySizeGrade.SafeInvoke();
					return;
				}

				if (GameController.ResourceController.CanUseResource(price)) {
					GameController.ResourceController.UseResource(price);
					data.sizeGradeLevel++;
					data.Invalidate();
					size.UpdateLevel(data.sizeGradeLevel);

					OnInventorySizeOrCountChange.SafeInvoke();

					OnInventorySizeGrade.SafeInvoke();
				}
				else {
					GameController.utils.ShowMiniBank(price, "InventoryCapacityGrade");
					return;
				}

				if (OvercapInventoryCount > 0) {
					// Computed after UpdateLevel, so this is the gap between the following level's
					// capacity and the new current one.
					int decrement = size.GetValueByNextLevel() - size.GetValue();
					DecrementOvercap(decrement);
				}
			}
		}

		/// <summary>
		/// Same level, lock and price rules as GradeSizeInventory, applied to the tier level. It
		/// raises no events and does not touch overcap.
		/// </summary>
		public void GradeTearInventory(bool free) {

			if ((data.tearGradeLevel + 1) <= config.tearGrades.GetMaxGrade() &&
			    GameController.GradeController.IsUnlockAll(config.tearGrades.GetByGradeLevel(data.tearGradeLevel + 1).locks)) {
				var price = GameController.ConfigManager.InventoryConfig.tearGrades.GetByGradeLevel(data.tearGradeLevel + 1).gradePrice;
				if (free) {
					data.tearGradeLevel++;
					data.Invalidate();
					_tier.UpdateLevel(data.tearGradeLevel);
					return;
				}

				if (GameController.ResourceController.CanUseResource(price)) {
					GameController.ResourceController.UseResource(price);
					data.tearGradeLevel++;
					data.Invalidate();
					_tier.UpdateLevel(data.tearGradeLevel);
				}
				else {
					GameController.utils.ShowMiniBank(price, "InventoryTierGrade");
				}
			}
		}

		/// <summary>
		/// Skips empty slots and cars in a race, and counts only those the template accepts.
		/// </summary>
		public int GetReadyForSellCarsCount(CarCraftTemplateData carData) {
			int count = 0;
			foreach (var car in data.cars) {
				if (car == null) {
					continue;
				}

				if (car.isInRace) {
					continue;
				}

				if (carData.CheckCar(car.data)) {
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// The shop's car overcap is lowered by the full requested count before any car is found.
		/// Matching cars not in a race are removed from the front, and i-- keeps the index on the
		/// element that shifted into place. Returns how many requested cars were not found, so 0
		/// means success. data.Invalidate() runs only on that success path. With count 0 or less,
		/// needCount never reaches zero, so every matching car is removed.
		/// </summary>
		public int RemoveCarsFromInventory(CarCraftTemplateData carData, int count) {
			int needCount = count;
			if (GameController.ShopCarsController.OvercapCarPlacesCount > 0) {
				GameController.ShopCarsController.DecrementOvercap(needCount);
			}

			for (int i = 0; i < data.cars.Count; i++) {
				if (data.cars[i].isInRace) {
					continue;
				}

				if (carData.CheckCar(data.cars[i].data)) {
					data.cars.RemoveAt(i);
					i--;
					needCount--;
					if (needCount == 0) {
						data.Invalidate();
						GameController.ShopCarsController.CheckUiNotification();
						GameController.QuestController.CheckQuest(QuestTrigger.Car);
						return needCount;
					}
				}
			}

			GameController.ShopCarsController.CheckUiNotification();
			GameController.QuestController.CheckQuest(QuestTrigger.Car);
			return needCount;
		}


		/// <summary>
		/// Takes template.count units from matching entries in list order. Example: 7 requested
		/// from entries of 4 and 5. The first entry gives 4 and is used up, leaving 3; the second
		/// gives 3 and the method returns. If matches hold fewer units, it removes what there is
		/// and ends. The index steps back after a full depletion so the next entry is not skipped
		/// if the emptied one leaves the list.
		/// </summary>
		public void RemoveDetailsFromInventory(CraftDetailsTemplateData template) {
			int remainderDetailCount = template.count;
			for (int i = 0; i < data.items.Count; i++) {
				var detailInfo = data.items[i];
				if (!template.Check(detailInfo.data))
					continue;

				int countToRemove = detailInfo.count >= remainderDetailCount ? remainderDetailCount : detailInfo.count;
				bool fullDepletion = countToRemove == detailInfo.count;
				RemoveDetailFromInventory(detailInfo.Id, detailInfo.type, countToRemove);
				remainderDetailCount -= countToRemove;
				if (remainderDetailCount <= 0)
					return;
				if (fullDepletion)
					i--;
			}
		}

		public int GetCountDetails(CraftDetailsTemplateData template) {
			int countDetail = 0;
			foreach (var detail in data.items) {
				if (template.Check(detail.data))
					countDetail += detail.count;
			}

			return countDetail;
		}


		public CraftParams GetCraftParams(int tierId,CustomResourceType type) {
			return config.GetCraftParam(tierId, type);
		}
		
		/// <summary>
		/// Only entries of the given type and the template's tier reach the template check.
		/// </summary>
		public int GetCountDetailWithCraftParam(CustomResourceType type, CraftDetailsByCraftParamsTemplateData templ) {
			int countDetail = 0;
			
			foreach (var detail in data.items) {
				if (detail.data.type != type) continue; 
				if (detail.data.tier != templ.tier) continue;

				if (templ.Check(detail.data))
					countDetail += detail.count;
			}

			return countDetail;
		}

		/// <summary>
		/// Lowers overcap, clamped at zero. Overcap 3 with decrement 5 gives 0; with decrement 2 it
		/// gives 1.
		/// </summary>
		public void DecrementOvercap(int decrement) {
			var changedValue = OvercapInventoryCount - decrement;
			if (changedValue <= 0) {
				OvercapInventoryCount = 0;
			} else {
				OvercapInventoryCount -= decrement;
			}
		}

	}
}
