/*
 * Saves app-rating prompt state as JSON, with a dirty flag that Invalidate sets and MarkAsSaved
 * clears.
 */
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class RateData : IUserData
    {
        private bool needSave;

        /// <summary>
        /// Private, yet marked JsonInclude so that the mapper still serializes it.
        /// </summary>
        [JsonInclude]
        private string rateAppVersion;
        public int nextRateTime;
        public int discardRateGarageLevel;
        public bool isRateApp;
        public bool notFirstRate;

        public RateData()
        {
            
        }

        #region IUserData

        public string ToJson()
        {
            var writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject<RateData>(data, this);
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
