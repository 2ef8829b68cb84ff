/*
 * Holds an album's id, creation time and name as strings; FBAlbumParser creates it from decoded
 * JSON.
 */
namespace Assets.Scripts.Social
{
	public class AlbumSocialInfo
	{
		public string id;
		public string created_time;
		public string name;

		public AlbumSocialInfo()
		{
		}

		public AlbumSocialInfo(string id, string createdTime, string name)
		{
			this.id = id;
			this.created_time = createdTime;
			this.name = name;
		}
	}
}
