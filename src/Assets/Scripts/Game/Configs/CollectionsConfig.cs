/*
 * Collection settings with lookups over the awards list and the fill-progress list. Award checks
 * call GameController.UserData.collections.CheckGetAward with the award id.
 */
using Assets.Scripts.Game.Configs.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.IAP;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.Configs
{
	public class CollectionsConfig
	{
		public List<Stepitem> steps;
		public int countItemInStep;
		public int countItemsOnPage;
		public int countViewpages;
		public float videoMultiplier;

		public List<AwardItem> awards;

		public List<ProgressItem> fillProgress;

		/// <summary>
		/// Returns each fill item's targetMax in list order, so ranges 0–5 and 6–10 give [5, 10].
		/// </summary>
		public List<int> GetNumberedList()
        {
			List<int> result = new List<int>();
			for (int i = 0; i < fillProgress.Count; i++)
            {
				result.Add(fillProgress[i].targetMax);
			}
			return result;
        }

		/// <summary>
		/// Returns the first award in list order whose id CheckGetAward reports false for, or null
		/// when there is none.
		/// </summary>
		public AwardItem GetAward(int target)
		{
			for (int i = 0; i < awards.Count; i++)
			{
				if (awards[i].target <= target && !GameController.UserData.collections.CheckGetAward(awards[i].id))
				{
					return awards[i];
				}
				else
				{
					if (!GameController.UserData.collections.CheckGetAward(awards[i].id))
					{
						return awards[i];
					}

				}
			}

			return null;
		}

		/// <summary>
		/// Counts awards whose target is at most carsCount and whose id CheckGetAward reports false
		/// for. Example: targets 3, 5 and 8 with carsCount 5, none reported true, gives 2.
		/// </summary>
		public int GetAwardsCount(int carsCount)
		{
			int k = 0;
			for (int i = 0; i < awards.Count; i++)
			{
				if (awards[i].target <= carsCount && !GameController.UserData.collections.CheckGetAward(awards[i].id))
				{
					k++;
				}
			}

			return k;
		}

		/// <summary>
		/// Returns the first item whose inclusive targetMin–targetMax range contains target, or the
		/// last item if none does. An empty list throws ArgumentOutOfRangeException.
		/// </summary>
		public ProgressItem GetFillItem(int target)
		{
			for (int i = 0; i < fillProgress.Count; i++)
			{
				if (target >= fillProgress[i].targetMin && target <= fillProgress[i].targetMax)
				{
					return fillProgress[i];
				}
			}

			return fillProgress[fillProgress.Count - 1];
		}
	}
}
