/*
 * Saves two record counters as JSON. Nothing here changes them, so code that does must call
 * Invalidate for NeedSave to report the change.
 */
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class RecordsData : IUserData
    {
        private bool needSave;

        public int launchWithoutRecord;
        public int maxCoinsPerGame;

        public RecordsData()
        {
        }

        #region IUserData

        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject<RecordsData>(data, this);
        }

        public bool NeedSave()
        {
            return needSave;
        }

        public void MarkAsSaved()
        {
            needSave = false;
        }

        public void Invalidate()
        {
            needSave = true;
        }

        #endregion
    }
}
