/*
 * Holds one social user's id, photo URLs and names, with helpers that pick a photo and build a
 * display name, plus a Status class of result string constants.
 */
using System;
using Assets.Scripts.Game.Locale;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Данные о пользователе 
/// </summary>
public class SocialUserInfo {
	public string Id;
	public string PhotoBig;
	public string PhotoSmall;
    public string FirstName;
	public string LastName;

    /// <summary>
    /// Null photo and name arguments become empty strings, while a null id stays null.
    /// </summary>
    public SocialUserInfo(string id, string photoBig, string photoSmall, string firstName, string lastName ){
        this.Id = id;
        this.PhotoBig = photoBig ?? string.Empty;
        this.PhotoSmall= photoSmall ?? string.Empty;
        this.FirstName= firstName ?? string.Empty;
        this.LastName= lastName ?? string.Empty;
    }

    /// <summary>
    /// Prefers the small photo and falls back to the big one when the small one is empty; the
    /// result is empty if both are.
    /// </summary>
    public string GetActualPhoto
    {
        get
        {
            return (String.IsNullOrEmpty(PhotoSmall) ? PhotoBig : PhotoSmall);
        }
    }

	/// <summary>
	/// The space is always added, so an empty last name leaves a trailing space: "Player" and ""
	/// give "Player ".
	/// </summary>
	public  string Name{get {
			return FirstName+ " "+LastName; 
		}}

	public  override string ToString(){
        return "Id:" + Id + ";FirstName:" + FirstName + ";LastName:" + LastName + ";PhotoBig:" + PhotoBig +
               ";PhotoSmall:" + PhotoSmall;
	}

    /// <summary>
    /// Builds a new placeholder on each call, with the localized "player" text as the first name.
    /// </summary>
    public static SocialUserInfo EmptyPlayerProfile
    {
        get { return new SocialUserInfo(string.Empty, string.Empty, string.Empty, Locale.Instance.GetLocale("player"), string.Empty); }
    }
}

namespace Assets.Scripts.Social {
    public  class Status
    {
        public const string SUCCESS = "success";
        public const string ERROR = "error";
    }
}
