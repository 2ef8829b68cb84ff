namespace Assets.Scripts.Game.UserData
{
	/// <summary>
	/// A part of the saved player progress: UserDataContainer keeps each one as a JSON string in PlayerPrefs
	/// and rewrites it only when it was changed (marked dirty) since the last save.
	/// </summary>
	public interface IUserData
	{
		string ToJson();

		void FromJson(string data);

		bool NeedSave();

		void MarkAsSaved();
	}
}
