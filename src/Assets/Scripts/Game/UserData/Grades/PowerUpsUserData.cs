/*
 * Groups the five power-up records into one unit that is saved as JSON. The constructor creates
 * every record, so the aggregate checks can call them without null guards unless loaded JSON sets
 * one to null. The aggregate reports that a save is needed when any record is dirty, and after
 * saving it clears all five flags together.
 */
using Assets.Scripts.Game.UserData.PowerUps;
using LitJson;

namespace Assets.Scripts.Game.UserData.Grades
{
    public class PowerUpsUserData : IUserData
    {
        public AutoProduceData autoProduceData;
        public TapBoostData tapBoostData;
        public UnitBoostData unitBoostData;
        public PressHoldData pressHoldData;
        public OnceOnlyBoostData onceOnlyBoostData;

        public PowerUpsUserData()
        {
            autoProduceData = new AutoProduceData();
            tapBoostData = new TapBoostData();
            unitBoostData = new UnitBoostData();
            pressHoldData = new PressHoldData();
            onceOnlyBoostData = new OnceOnlyBoostData();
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
            JsonMapper.ToObject<PowerUpsUserData>(data, this);
        }

        /// <summary>
        /// Dirty if any one record was invalidated; evaluation stops at the first record that
        /// reports true.
        /// </summary>
        public bool NeedSave()
        {
            return autoProduceData.NeedSave() || tapBoostData.NeedSave() ||
                   unitBoostData.NeedSave() || onceOnlyBoostData.NeedSave() || pressHoldData.NeedSave();
        }

        /// <summary>
        /// Clears every record's flag, so a single save covers all five records.
        /// </summary>
        public void MarkAsSaved()
        {
            autoProduceData.MarkAsSaved();
            tapBoostData.MarkAsSaved();
            unitBoostData.MarkAsSaved();
            pressHoldData.MarkAsSaved();
            onceOnlyBoostData.MarkAsSaved();
        }

        #endregion
    }
}
