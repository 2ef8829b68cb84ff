/*
 * Saves tutorial progress: the current step, finished flags and in-game sequence states. Nothing
 * here changes these fields, so code that does must call Invalidate for NeedSave to report the
 * change.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;

using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class TutorialData : IUserData
    {
        [JsonIgnore]
        private bool isDataChanged;

        /// <summary>
        /// Starts at -1 when nothing is loaded.
        /// </summary>
        public int currentStep = -1;
        public bool isTutorFinished;

        /// <summary>
        /// Has no initializer, so it stays null unless the loaded JSON provides it.
        /// </summary>
        public List<TutorialInGameSquenceData> inGameSequences;

        //quests & items
        public bool wasCustomize;
        public bool wasQuest;

        public TutorialData()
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
            JsonMapper.ToObject<TutorialData>(data, this);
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

    /// <summary>
    /// Progress of one in-game tutorial sequence, keyed by ID.
    /// </summary>
    public class TutorialInGameSquenceData
    {
        public int ID;
        public bool isFinished;
        public int counter;
    }
}
