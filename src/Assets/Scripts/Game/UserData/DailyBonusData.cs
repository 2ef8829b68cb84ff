/*
 * Persisted daily bonus progress: the index of the next bonus and the time stored at the last
 * claim. Neither IncrementBonus nor ResetBonus marks the data dirty, so callers must call
 * Invalidate.
 */
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class DailyBonusData : IUserData
    {
        [JsonIgnore]
        private bool isDataChanged = false;
        
        public int CurrentBonusIndex { get; private set; }
        public int LastBonusTime { get; private set; }

        public string ToJson()
        {
            var writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject(data, this);
        }

        public bool NeedSave()
        {
            return isDataChanged;
        }

        public void MarkAsSaved()
        {
            isDataChanged = false;
        }

        public void Invalidate()
        {
            isDataChanged = true;
        }
        
        /// <summary>
        /// Stores whatever time the caller passes and advances the index by one. For example, index
        /// 2 becomes 3.
        /// </summary>
        public void IncrementBonus(int nextTime)
        {
            LastBonusTime = nextTime;
            CurrentBonusIndex++;
        }
        
        public void ResetBonus()
        {
            // Sets the time to -1 and the index back to 0.
            LastBonusTime = -1;
            CurrentBonusIndex = 0;
        }
    }
}
