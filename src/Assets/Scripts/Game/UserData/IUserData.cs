/*
 * Contract for user data that serializes to and from JSON and tracks whether it has unsaved
 * changes.
 */
namespace Assets.Scripts.Game.UserData
{
    public interface IUserData
    {
        string ToJson();

        void FromJson(string data);

        bool NeedSave();

        void MarkAsSaved();
    }
}
