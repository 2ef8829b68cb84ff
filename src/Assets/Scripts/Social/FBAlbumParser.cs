/*
 * Turns JSON responses into AlbumSocialInfo objects. ParseAlbums reads every entry of the
 * top-level data array, and ParseAlbum returns an album named by the caller when the response has
 * a top-level id, or null otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

namespace Assets.Scripts.Social
{
	public static class FBAlbumParser
	{
		public static AlbumSocialInfo[] ParseAlbums(string json)
		{
			List<AlbumSocialInfo> albumsList = new List<AlbumSocialInfo>();

			Hashtable data = (Hashtable)JSON.JsonDecode(json);
			if (data.Count > 0 && data.ContainsKey("data"))
			{
				ArrayList jArray = data["data"] as ArrayList;
				// Each entry needs id, created_time and name keys, since ToString on a missing
				// Hashtable value throws.
				foreach (Hashtable obj in jArray)
				{
					albumsList.Add(new AlbumSocialInfo(
						obj["id"].ToString(),
						obj["created_time"].ToString(),
						obj["name"].ToString())
					);
				}
			}


			return albumsList.ToArray();
		}

		public static AlbumSocialInfo ParseAlbum(string json, string name)
		{
			AlbumSocialInfo albumSocInfo = null;

			Hashtable data = (Hashtable)JSON.JsonDecode(json);
			// if success - we will get the id for album
			if (data.Count > 0 && data.ContainsKey("id"))
			{
				albumSocInfo = new AlbumSocialInfo(data ["id"].ToString(), string.Empty, name);
			}

			return albumSocInfo;
		}
	}
}
