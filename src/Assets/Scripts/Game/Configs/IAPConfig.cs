/*
 * Holds store configuration and answers lookups into it: packs by id or bundle, icons, soft
 * discounts, and collections chosen by a check value, a resource type or a garage level.
 * GetCollection and GetOffersContentByCheck share one range rule. Under it, a negative bound is
 * open, so entries act as bands tried in list order and the first fit wins. GetProducts gathers
 * the distinct bundle ids of the real-money packs.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Logic.Bank;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.IAP;
using Assets.Scripts.UI.Components.Bank;

namespace Assets.Scripts.Game.Configs
{
	public class IAPConfig
	{
		public string androidBillingKey;
		public List<IAPConfigItem> PackList;
		public List<BankCollectionConfig> collections;
		public List<OfferConfig> offers;
		public float uniqueDiscountIncrement;

		public List<NonRealMoneyItem> nonMoneyPacks;
		public List<BankCollectionConfig> nonMoneyCollections;
		public List<SoftDiscount> softDiscounts;
		public List<BankIcon> icons;

		public DropConfig Drops;

		public int defaultSelectedPosition;

		public List<string> CurrencyCode;

		public List<string> CurrencySymbol;

		public ActiveUserConfig activeConfig;

		public int paymentUserInterval;

		public List<PromoBlockWeigth> promoBlocksWeigths;

		public int IdOfZeroOffer;

		public IAPConfig()
		{}

		/// <summary>
		/// Returns the first icon that matches both the resource and the bank position, or null.
		/// </summary>
		public BankIcon GetIcon(TypeResources resources, int position)
		{
			return icons.FirstOrDefault(item => item.resource == resources && item.bankPosition == position);
		}

		/// <summary>
		/// Matches on garage level alone, whatever the discount's resource type or useGarageLevel
		/// flag.
		/// </summary>
		public SoftDiscount GetSoftDiscount(int garageLevel)
		{
			return softDiscounts.FirstOrDefault(item => item.garageLevel == garageLevel);
		}

		/// <summary>
		/// Scans in order for a discount of the given resource. An entry with useGarageLevel off
		/// matches at once; one with it on matches only when its garageLevel equals level. So an
		/// earlier entry that ignores level wins over a later entry for that exact level.
		/// </summary>
		public SoftDiscount GetSoftDiscount(TypeResources resource, int level)
		{
			for (int i = 0; i < softDiscounts.Count; i++)
			{
				if (softDiscounts[i].type == resource)
				{
					if (softDiscounts[i].useGarageLevel)
					{
						if (softDiscounts[i].garageLevel == level)
						{
							return softDiscounts[i];
						}
					}
					else
					{
						return softDiscounts[i];
					}
				}
			}

			return null;
		}

		public IAPConfigItem GetPackWithId(int id)
		{
			return PackList.FirstOrDefault(item => item.id == id);
		}

		public NonRealMoneyItem GetSoftPackWithId(int id)
		{
			return nonMoneyPacks.FirstOrDefault(item => item.id == id);
		}

		public IAPConfigItem GetPackWithBundle (string bundle)
		{
			return PackList.FirstOrDefault (item => item.bundleId == bundle);
		}

		/// <summary>
		/// Keeps the first occurrence of each bundle id in PackList order, so two packs sharing a
		/// bundle yield one product. A null PackList gives an empty list.
		/// </summary>
		public List<string> GetProducts()
		{
			List<string> result = new List<string>();
			if (PackList != null)
			{
				for (int i = 0; i < PackList.Count; i++)
				{
					if (!result.Contains(PackList[i].bundleId))
						result.Add(PackList[i].bundleId);
				}
			}

			return result;
		}

		public BankCollectionConfig GetCollectionByCheck(float check)
		{
			return GetCollection(collections, check);
		}

		/// <summary>
		/// Applies the same band rule to the drop collections held in Drops.
		/// </summary>
		public BankCollectionConfig GetDropCollection(float check)
		{
			return GetCollection(Drops.dropCollections, check);
		}

		public BankCollectionConfig GetSoftCollectionByGarageLevel(int level)
		{
			return nonMoneyCollections.FirstOrDefault(item => item.garageLevel == level);
		}

		/// <summary>
		/// When useGarageLevel is false, the first collection of the type is returned whatever its
		/// garage level.
		/// </summary>
		public BankCollectionConfig GetSoftPacks(TypeResources type, bool useGarageLevel, int level)
		{
			if (!useGarageLevel)
			{
				return nonMoneyCollections.FirstOrDefault(item => item.type == type);
			}

			return nonMoneyCollections.FirstOrDefault(item => item.type == type && item.garageLevel == level);
		}

		public BankCollectionConfig GetSoftCollectionByCheck(float check)
		{
			return GetCollection(nonMoneyCollections, check);
		}

		/// <summary>
		/// Returns the first config whose band holds check, with minCheck inclusive and maxCheck
		/// exclusive, and null if none fits. A negative bound leaves that side open. Example: min 5
		/// and max 10 admit 5 up to just below 10 but not 10, while min -1 and max 10 admit
		/// anything below 10.
		/// </summary>
		private BankCollectionConfig GetCollection(List<BankCollectionConfig> collectionConfigs, float check)
		{
			foreach (BankCollectionConfig config in collectionConfigs)
			{
				if (config.minCheck >= 0 && config.minCheck > check)
				{
					continue;
				}
				if (config.maxCheck >= 0 && config.maxCheck <= check)
				{
					continue;
				}

				return config;
			}

			return null;
		}

		/// <summary>
		/// Uses the same band rule as GetCollection, applied to one offer's content entries in list
		/// order.
		/// </summary>
		public OfferContentConfig GetOffersContentByCheck(float check, OfferConfig config)
		{
			foreach (var item in config.offersContent)
			{
				if (item.minCheck >= 0 && item.minCheck > check)
				{
					continue;
				}
				if (item.maxCheck >= 0 && item.maxCheck <= check)
				{
					continue;
				}

				return item;
			}

			return null;
		}
	}

	/// <summary>
	/// One band of pack ids. minCheck and maxCheck bound it for the check lookups, and garageLevel
	/// and type select it for the soft-currency lookups.
	/// </summary>
	public class BankCollectionConfig
	{
		public List<int> iaps;
		public float minCheck;
		public float maxCheck;
		public int garageLevel;
		public TypeResources type;
	}

	public class OfferContentConfig
	{
		public int iapId;
		public string image;
		public float minCheck;
		public float maxCheck;
	}

	/// <summary>
	/// When the data omits them, offerLifeTime, lastLifeTime and forceShowCoolDownTime default to
	/// 60, byTime to true and oneTimeOfferId to -1.
	/// </summary>
	public class OfferConfig
	{
		[UniqueField]
		public int Id;
		public bool IsCyclic;
		public bool IsOneTimeOffer;
		public List<ForcePointTriggerConfig> initializeTriggers;
		public int decrement;
		public int offerLifeTime = 60;
		public int lastLifeTime = 60;
		public bool byTime = true;
		public int packageFalseCount;
		public List<ForcePointTriggerConfig> forcePoints;
		public int forceShowCoolDownTime = 60;
		public List<OfferContentConfig> offersContent;

		[ConfigHeader(Header = "OneTime Offer")]
		public bool withOnTimeOffer;
		public List<ForcePointTriggerConfig> forcePointOneTimeOffer;
		public int oneTimeOfferId = -1;
		public int oneTimeOfferInterval;
	}

	public class DiscountParams
	{
		public int minTransactions;
		public int maxTransactions;
		public float discountStart;
		public float discountIncrement;
	}

	public class PromoBlockWeigth
	{
		public BankPromoBlockType type;
		public int weight;
	}

}
