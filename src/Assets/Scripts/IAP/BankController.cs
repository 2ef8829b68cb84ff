/*
 * Builds the bank's shop lists from the IAP config and keeps them in one BankCollection. The main
 * list holds real-money pack ids with a parallel discount list, and each resource has its own soft
 * pack ids with parallel discounts. GenerateBankIAPs resets the main lists, then the user
 * classifier picks either the normal collection chosen by the player's mid check or a timed
 * drop-price collection. The mini-pack queries only read these stored lists, so the matching
 * Generate call must run first; UpdateBankCollections runs all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Bank;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.IAP
{
	public class BankController
	{
		private BankCollection bankIAPs = new BankCollection();
		private IAPConfig config;
		public Action BuyCoinInBank;
		private List<IAPConfigItem> sortedList;

		private ClassifierController userClassifier;
		private BindingController bindingController;
		private BankActionController actionController;

		public BankController()
		{
			userClassifier = new ClassifierController();
			config = GameController.ConfigManager.IAPConfig;
			sortedList = config.PackList.OrderBy(item => item.price).ToList();
			actionController = new BankActionController();
		}

		public List<int> GetIAPIdsByContextType(IAPType type)
		{
			var result = new List<int>();
			for (int i = 0; i < sortedList.Count; i++)
			{
				// Only packs with exactly one content entry of the given type qualify, and ids
				// come out cheapest first because sortedList is sorted by price.
				if (sortedList[i].content.Count == 1 && sortedList[i].content[0].type == type)
					result.Add(sortedList[i].id);
			}
			return result;
		}

		public event Action OnBuyPackage;
		public event Action ForceOpenBank;

		public void UpdateBankCollections()
		{
			GenerateBankIAPs();
			GenerateResourcePacks(TypeResources.Details, false);
			GenerateResourcePacks(TypeResources.Credits, false);
			GenerateResourcePacks(TypeResources.Energy, false);
		}

		public void GenerateBankIAPs()
		{
			// Fresh lists are required because GenerateDropBank and IapsFromPayPlayer append with
			// AddRange.
			bankIAPs.iaps = new List<int>(6);
			bankIAPs.discounts = new List<float>(6);
			if (!userClassifier.IsPaymentUser())
				IapsFromNonPayPlayer();
			else
				IapsFromPayPlayer();
		}

		public void GenerateDropBank()
		{
			var midCheck = GameController.UserData.purchaseData.GetMidCheck();
			var collection = config.GetDropCollection(midCheck);
			// Appends to whatever the lists already hold, so the caller must reset them first, as
			// GenerateBankIAPs does.
			bankIAPs.iaps.AddRange(collection.iaps);
			bankIAPs.uniqueIapId = -1;
			// One -1 entry per id keeps discounts the same length as iaps.
			for (int i = 0; i < bankIAPs.iaps.Count; i++)
				bankIAPs.discounts.Add(-1);
		}

		private void IapsFromPayPlayer()
		{
			var midCheck = GameController.UserData.purchaseData.GetMidCheck();
			var collection = config.GetCollectionByCheck(midCheck);
			bankIAPs.iaps.AddRange(collection.iaps);
			bankIAPs.uniqueIapId = GetUniqueIapId(midCheck, collection.iaps);
			for (int i = 0; i < collection.iaps.Count; i++)
				bankIAPs.discounts.Add(GameController.ConfigManager.IAPConfig.GetPackWithId(collection.iaps[i]).discount);
		}

		/// <summary>
		/// At a zero mid check this returns the id at defaultSelectedPosition. Otherwise it returns
		/// the cheapest pack priced strictly above the mid check, or the most expensive pack if
		/// none is above it. With prices 2, 5 and 10, a mid check of 4 gives the 5 pack, 5 gives
		/// the 10 pack, and 12 falls back to the 10 pack. When prices are equal, the first in list
		/// order wins because the comparisons are strict.
		/// </summary>
		private int GetUniqueIapId(float midCheck, List<int> iaps)
		{
			if (midCheck == 0)
				return iaps[config.defaultSelectedPosition];
			var minPrice = float.MaxValue;
			var result = -1;
			foreach (var iap in iaps)
			{
				var configItem = config.GetPackWithId(iap);
				if (configItem.price > midCheck)
				{
					if (configItem.price < minPrice)
					{
						minPrice = configItem.price;
						result = iap;
					}
				}
			}
			if (result == -1)
			{
				minPrice = -1;
				foreach (var iap in iaps)
				{
					var configItem = config.GetPackWithId(iap);
					if (configItem.price > minPrice)
					{
						minPrice = configItem.price;
						result = iap;
					}
				}
			}
			return result;
		}

		private void IapsFromNonPayPlayer()
		{
			// While a drop action is running, drop prices keep showing and no new action is
			// started.
			if (actionController.IsActiveAction())
				GenerateDropBank();
			else
			{
				var interval = userClassifier.IsActiveUser() ? config.Drops.dropInterval : config.Drops.noActiveDropInterval;
				var time = userClassifier.IsActiveUser() ? config.Drops.dropTime : config.Drops.noActiveDropTime;
				// A new drop starts only when the interval check passes; otherwise the non-paying
				// player gets the same check-based list as a paying one.
				if (actionController.IsCanApplyAction(interval, ActionType.DropPrices))
				{
					GenerateDropBank();
					actionController.StartDropAction(time);
				}
				else
					IapsFromPayPlayer();
			}
		}

		public void GenerateResourcePacks(TypeResources resource, bool useGarageLevel)
		{
			if (bankIAPs.resourcePacks == null)
				bankIAPs.resourcePacks = new Dictionary<TypeResources, List<int>>();
			if (bankIAPs.resourceDiscounts == null)
				bankIAPs.resourceDiscounts = new Dictionary<TypeResources, List<int>>();
			bankIAPs.resourcePacks[resource] = new List<int>(6);
			bankIAPs.resourceDiscounts[resource] = new List<int>(6);
			var softPacks = config.GetSoftPacks(resource, useGarageLevel, GameController.UserData.locationData.gradeLevel);
			bankIAPs.resourcePacks[resource].AddRange(softPacks.iaps);
			var softDiscount = GameController.ConfigManager.IAPConfig.GetSoftDiscount(resource, GameController.UserData.locationData.gradeLevel);
			// Discounts grow linearly with position: with discount 10 and speed 5, three packs get
			// 10, 15 and 20.
			for (var i = 0; i < bankIAPs.resourcePacks[resource].Count; i++)
				bankIAPs.resourceDiscounts[resource].Add(softDiscount.discount + i * softDiscount.speed);
		}

		public List<int> GetMiniIapsForMoney(int count)
		{
			var result = new List<int>(2);
			// Takes the first two ids in list order whose Money content covers count. For example,
			// count 500 over packs with 100, 600 and 1200 coins yields the 600 and 1200 packs.
			for (var i = 0; i < bankIAPs.iaps.Count; i++)
			{
				var config = GameController.ConfigManager.IAPConfig.GetPackWithId(bankIAPs.iaps[i]);
				var countCoins = config.GetCountContent(TypeResources.Money);
				if (count <= countCoins)
				{
					result.Add(bankIAPs.iaps[i]);
					if (result.Count > 1)
						break;
				}
			}
			// If fewer than two qualify, the last two ids are returned instead, so the main list
			// must hold at least two ids.
			if (result.Count < 2)
			{
				result.Clear();
				result.Add(bankIAPs.iaps[bankIAPs.iaps.Count - 2]);
				result.Add(bankIAPs.iaps[bankIAPs.iaps.Count - 1]);
			}
			return result;
		}

		public List<int> GetSoftMiniIaps(TypeResources resource, int count)
		{
			var result = new List<int>(2);
			// Same selection over one resource's soft packs, but with no fallback, so it can
			// return zero or one id. The resource must already have an entry in resourcePacks, or
			// the dictionary indexer throws.
			for (var i = 0; i < bankIAPs.resourcePacks[resource].Count; i++)
			{
				var config = GameController.ConfigManager.IAPConfig.GetSoftPackWithId(bankIAPs.resourcePacks[resource][i]);
				var cost = config.GetCountContent(resource);
				if (count <= cost)
				{
					result.Add(bankIAPs.resourcePacks[resource][i]);
					if (result.Count > 1)
						break;
				}
			}
			return result;
		}

		public List<int> GetSoftMiniIaps(UseResource resource)
		{
			var result = new List<int>(2);
			for (var i = 0; i < bankIAPs.resourcePacks[resource.type].Count; i++)
			{
				var config = GameController.ConfigManager.IAPConfig.GetSoftPackWithId(bankIAPs.resourcePacks[resource.type][i]);
				var cost = config.GetCountContent(resource.type);
				if (resource.count <= cost)
				{
					result.Add(bankIAPs.resourcePacks[resource.type][i]);
					if (result.Count > 1)
						break;
				}
			}
			if (result.Count < 2)
			{
				result.Clear();
				result.Add(bankIAPs.resourcePacks[resource.type][bankIAPs.resourcePacks[resource.type].Count - 2]);
				result.Add(bankIAPs.resourcePacks[resource.type][bankIAPs.resourcePacks[resource.type].Count - 1]);
			}
			return result;
		}

		public void OnForceOpenBank()
		{
			ForceOpenBank.SafeInvoke();
		}

		/// <summary>
		/// Returns the live collection, so holders see the lists rebuilt by later Generate calls.
		/// </summary>
		public BankCollection GetBankIAPs()
		{
			return bankIAPs;
		}

		public BankActionController ActionController
		{
			get { return actionController; }
		}

		public ClassifierController UserClassifier
		{
			get { return userClassifier; }
		}
	}
}
