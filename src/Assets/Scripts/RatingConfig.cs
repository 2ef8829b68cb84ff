/*
 * Holds rating user lists per language, returning ruUsers when the current locale string is
 * exactly "ru" and enUsers for every other locale.
 */
using Assets.Scripts.Game.Locale;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
	public class RatingConfig
	{
		public List<RatingUser> ruUsers;
		public List<RatingUser> enUsers;

        public List<RatingUser> GetLocaleList()
        {
			var language = Game.Locale.Locale.Instance.GetCurrentLocale();
			if (language.Equals ("ru")) {
				return ruUsers;
			} else {
				return enUsers;
			}
        }
	}

	public class RatingUser
	{
		public string name;
		public string picture;
    }
}
