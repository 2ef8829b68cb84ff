/*
 * Holds inventory details (chassis, engines and bodies) with their craft parameters, parameter
 * names, locale entries and grade lists, and serves lookups and random picks over them. Call
 * ConvertAll after loading. It wraps the raw grade lists into GradeList objects and sets each
 * detail's type from its list, and the lookups then match on that type. Details are found by id,
 * by tier plus custom parameters, or at random with an optional tier cap. ChassiResourceConfig is
 * one concrete detail kind: it builds its icon and name from templates and exposes its three stats
 * by type.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.UserResources;
using System.Linq;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.Configs
{
	public class InventoryConfig
	{
		public List<ChassiResourceConfig> chassis;
		public List<EngineResourceConfig> engines;
		public List<BodyResourceConfig> bodies;

		public int baseSize;
		public int startTearLevel;

		public List<CraftParams> ChassisCraftParam;
		public List<CraftParams> EngineCraftParam;
		public List<CraftParams> BodiesCraftParam;

		public List<ParamName> engineParamNames;
		public List<ParamName> bodyParamNames;
		public List<ParamName> chasissParamNames;


		public List<LocaleDtetailTtx> localeTTX;
		public List<LocaleDetailType> localeDetaleType;

		/// <summary>
		/// The underscored lists are what the JSON fills. The matching GradeList fields are ignored
		/// by JSON and built from them in ConvertAll.
		/// </summary>
		[JsonInclude]public List<OneParamGrade> _tearGrades;
		[JsonIgnore]public GradeList<OneParamGrade> tearGrades;
		[JsonInclude]public List<OneParamGrade> _sizeGrades;
		[JsonIgnore]public GradeList<OneParamGrade> sizeGrades;

		public InventoryConfig()
		{}

		/// <summary>
		/// All three detail lists must be loaded before this runs, because each one is iterated
		/// with no null check. Running it again rebuilds the grade wrappers and rewrites the same
		/// types.
		/// </summary>
		public void ConvertAll()
		{
			tearGrades = new GradeList<OneParamGrade>(_tearGrades);
			sizeGrades = new GradeList<OneParamGrade>(_sizeGrades);

			foreach (var item in chassis)
			{
				item.type = CustomResourceType.Chassis;
			}

			foreach (var item in engines)
			{
				item.type = CustomResourceType.Engine;
			}

			foreach (var item in bodies)
			{
				item.type = CustomResourceType.Body;
			}
		}

		/// <summary>
		/// Searches only the list for the given type and returns the first detail whose GetID
		/// equals id, or null. A type outside the three kinds also gives null.
		/// </summary>
		public OneCustomResourceConfig GetResource(int id, CustomResourceType type)
		{
			if (type == CustomResourceType.Chassis)
			{
				return chassis.FirstOrDefault(detail => Comaprer(detail, type, id));
			}

			if (type == CustomResourceType.Engine)
			{
				return engines.FirstOrDefault(detail => Comaprer(detail, type, id));
			}

			if (type == CustomResourceType.Body)
			{
				return bodies.FirstOrDefault(detail => Comaprer(detail, type, id));
			}

			return null;
		}

		/// <summary>
		/// Finds the first detail in the type's list with the same tier whose main or additional
		/// custom params equal the requested ones.
		/// </summary>
		public OneCustomResourceConfig GetResourceWithParams(CustomResourceType type, int tierId, CustomParams @params)
		{
			if (type == CustomResourceType.Chassis)
			{
				return chassis.FirstOrDefault(detail => Comaprer(detail, type, tierId, @params));
			}

			if (type == CustomResourceType.Engine)
			{
				return engines.FirstOrDefault(detail => Comaprer(detail, type, tierId, @params));
			}

			if (type == CustomResourceType.Body)
			{
				return bodies.FirstOrDefault(detail => Comaprer(detail, type, tierId, @params));
			}

			return null;
		}

		/// <summary>
		/// Draws one random detail per listed type, then picks one of those draws at random, so
		/// each listed type is equally likely whatever the size of its list. Example: for Engine
		/// and Body with 10 engines and 2 bodies, each body has a 1 in 4 chance.
		/// </summary>
		public OneCustomResourceConfig GetRandomResource(List<CustomResourceType> types)
		{
			var list = new List<OneCustomResourceConfig>(types.Count);

			foreach (CustomResourceType type in types)
			{
				list.Add(GetRandomResource(type));
			}

			return list[Random.Range(0, list.Count)];
		}

		/// <summary>
		/// Random.Range with int arguments excludes the upper bound, so the index stays between 0
		/// and Count - 1.
		/// </summary>
		public OneCustomResourceConfig GetRandomResource(CustomResourceType type)
		{
			if (type == CustomResourceType.Chassis)
			{
				return chassis[Random.Range(0, chassis.Count)];
			}

			if (type == CustomResourceType.Engine)
			{
				return engines[Random.Range(0, engines.Count)];
			}

			if (type == CustomResourceType.Body)
			{
				return bodies[Random.Range(0, bodies.Count)];
			}

			return null;
		}

		/// <summary>
		/// Keeps only the details at or below maxTier, then picks uniformly among them. For
		/// example, maxTier 2 draws only from tier 2 and below.
		/// </summary>
		public OneCustomResourceConfig GetRandomResource(CustomResourceType type, int maxTier)
		{
			if (type == CustomResourceType.Chassis)
			{
				List<ChassiResourceConfig> list = chassis.Where(detail => detail.tier <= maxTier).ToList();
				return list[Random.Range(0, list.Count)];
			}

			if (type == CustomResourceType.Engine)
			{
				List<EngineResourceConfig> list = engines.Where(detail => detail.tier <= maxTier).ToList();
				return list[Random.Range(0, list.Count)];
			}

			if (type == CustomResourceType.Body)
			{
				List<BodyResourceConfig> list = bodies.Where(detail => detail.tier <= maxTier).ToList();
				return list[Random.Range(0, list.Count)];
			}

			return null;
		}

		/// <summary>
		/// Type and tier must match first. A match is then accepted if the main customParams or any
		/// entry of additionalCustomParams is Equal to the requested params, so the result depends
		/// on how CustomParams defines Equals.
		/// </summary>
		public bool Comaprer(OneCustomResourceConfig config, CustomResourceType type, int tierId, CustomParams @params)
		{
			bool isBaseCondition = config.type == type && config.tier == tierId;

			if (!isBaseCondition)
			{
				return false;
			}

			if (config.customParams.Equals(@params))
			{
				return true;
			}

			if (config.additionalCustomParams != null)
			{
				foreach (CustomParams item in config.additionalCustomParams)
				{
					if (item.Equals(@params))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Identity goes through the virtual GetID, so each detail kind decides which of its fields
		/// counts as the id.
		/// </summary>
		private bool Comaprer(OneCustomResourceConfig config, CustomResourceType type, int id)
		{
			return config.type == type && config.GetID() == id;
		}

		/// <summary>
		/// Looks only in the craft list for the given type and returns the first entry for the
		/// tier, or null. An unhandled type also falls through to null.
		/// </summary>
		public CraftParams GetCraftParam(int tierId, CustomResourceType type)
		{
			if(type == CustomResourceType.Body)
			{
				for(int i = 0; i < BodiesCraftParam.Count; i++)
				{
					if (BodiesCraftParam[i].tier == tierId)
					{
						return BodiesCraftParam[i];
					}
				}
			}

			if(type == CustomResourceType.Engine)
			{
				for(int i = 0; i < EngineCraftParam.Count; i++)
				{
					if (EngineCraftParam[i].tier == tierId)
					{
						return EngineCraftParam[i];
					}
				}
			}

			if(type == CustomResourceType.Chassis)
			{
				for(int i = 0; i < ChassisCraftParam.Count; i++)
				{
					if (ChassisCraftParam[i].tier == tierId)
					{
						return ChassisCraftParam[i];
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first locale entry for the stat type, or null.
		/// </summary>
		public LocaleDtetailTtx GetTTxLocale(DetailTTXType type)
		{
			return localeTTX.FirstOrDefault(item => item.type == type);
		}

		public LocaleDetailType GetDetailLocale(CustomResourceType type)
		{
			return localeDetaleType.FirstOrDefault(item => item.type == type);
		}
	}

	public partial class OneCustomResourceConfig
	{
		/// <summary>
		/// type is not read from JSON and is set by ConvertAll. ttxList is not read from JSON
		/// either and is filled on the first GetTTXList call.
		/// </summary>
		[JsonIgnore]public CustomResourceType type;
		public CustomParams customParams;
		public List<CustomParams> additionalCustomParams;
		public UseResource SellPrice;
		[JsonIgnore]public Dictionary<DetailTTXType, float> ttxList;
		/// <summary>
		/// tier defaults to 1 and feeds the tier lookups, the craft param lookup and the icon and
		/// name templates.
		/// </summary>
		[FilterParams]
		[Tier]
		public int tier = 1;

		public OneCustomResourceConfig()
		{}

		/// <summary>
		/// Reads the craft params for this detail's type and tier from the inventory config reached
		/// through GameController, returning the first match. When nothing matches, it logs an
		/// error and returns null. A type outside the three cases skips the search, so it also logs
		/// and returns null.
		/// </summary>
		public CraftParams GetCraftParams()
		{
			CraftParams craftParams = null;

			switch (type)
			{
				case CustomResourceType.Body:
					craftParams = GameController.ConfigManager.InventoryConfig.BodiesCraftParam.FirstOrDefault(param => param.tier == tier);
					break;
				case CustomResourceType.Chassis:
					craftParams = GameController.ConfigManager.InventoryConfig.ChassisCraftParam.FirstOrDefault(param => param.tier == tier);
					break;
				case CustomResourceType.Engine:
					craftParams = GameController.ConfigManager.InventoryConfig.EngineCraftParam.FirstOrDefault(param => param.tier == tier);
					break;
			}

			if (craftParams == null)
			{
				Debug.LogError("Cannot find craftParam for " + type + " tier " + tier);
			}

			return craftParams;
		}
	}

	/// <summary>
	/// Chassis detail with three stats. Its ID field is what GetID returns.
	/// </summary>
	[Dependency(dependencyObjectType = DependencyObjectType.Chassi)]
	public class ChassiResourceConfig : OneCustomResourceConfig
	{
		[UniqueField(offset = 0)]
		public int ID;
		public float clearance;
		public float shockAbsorption;
		public float adhesion;

		/// <summary>
		/// Both templates go through string.Format with tier as {0} and ID as {1}. Tier 2 and ID 5
		/// give the name chassi_tier2_id5 and the icon chassi_tier2, since the icon template does
		/// not use {1}.
		/// </summary>
		[JsonInclude]private string iconTemplate = "chassi_tier{0}";
		[JsonInclude]private string nameTemplate = "chassi_tier{0}_id{1}";

		public override int GetID()
		{
			return ID;
		}

		public override string GetIcon()
		{
			return string.Format(iconTemplate, tier, ID);
		}

		public override string GetName()
		{
			return string.Format(nameTemplate, tier, ID);
		}

		/// <summary>
		/// Only clearance, shockAbsorption and adhesion are valid here. Any other stat type throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public override float GetTTX(DetailTTXType paramType)
		{
			switch (paramType)
			{
				case DetailTTXType.clearance:
					return clearance;
				case DetailTTXType.shockAbsorption:
					return shockAbsorption;
				case DetailTTXType.adhesion:
					return adhesion;
				default:
					throw new System.ArgumentOutOfRangeException("paramType", paramType, null);
			}
		}

		/// <summary>
		/// Built once on the first call from the stat values at that moment and then reused, so
		/// later changes to the stats do not show in the returned dictionary.
		/// </summary>
		public override Dictionary<DetailTTXType, float> GetTTXList()
		{
			if (ttxList == null)
			{
				ttxList = new Dictionary<DetailTTXType, float>();

				ttxList.Add(DetailTTXType.clearance, clearance);
				ttxList.Add(DetailTTXType.shockAbsorption, shockAbsorption);
				ttxList.Add(DetailTTXType.adhesion, adhesion);
			}

			return ttxList;
		}
	}
}
