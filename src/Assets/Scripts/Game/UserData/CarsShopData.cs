/*
 * Persisted capacity and tier grade levels for the car shop. The backing fields are serialized
 * through JsonInclude and the properties are ignored, so loading writes the fields directly and
 * raises neither event. Setting a property raises OnCapacityChanged or OnTierChanged. Neither
 * setter marks the data dirty, so Invalidate must be called separately.
 */
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class CarsShopData : IUserData
    {
        private bool isDataChanged;

        public event System.Action OnCapacityChanged;
        public event System.Action OnTierChanged;

        [JsonInclude]
        private int _currentCapacityGrade = 1;
        [JsonIgnore]
		public int currentCapacityGrade
        {
            get => _currentCapacityGrade;
            set
            {
                _currentCapacityGrade = value;
                OnCapacityChanged.SafeInvoke();
            }
        }

        [JsonInclude]
        private int _currentTierGrade = 1;
        [JsonIgnore]
        public int currentTierGrade
        {
            get => _currentTierGrade;
            set
            {
                _currentTierGrade = value;
                OnTierChanged.SafeInvoke();
            }
        }

        #region Methods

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

        #endregion

    }
}
