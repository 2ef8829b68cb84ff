/*
 * Persisted counters for energy-reward video views, with endLockInterval starting at -1. The class
 * holds only LitJson serialization and the dirty flag, so callers change the fields and then call
 * Invalidate.
 */
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class EnergyVideoData : IUserData
    {
        private bool needSave;

        public int countViews = 0;
        public int currentInterval = 0;

        public int endLockInterval = -1;

        #region Methods

        public string ToJson()
        {
            var writer = new JsonWriter { PrettyPrint = false };
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject(data, this);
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
