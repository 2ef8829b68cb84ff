/*
 * Keeps the player's general counters (launch count, seconds played, install time, save-data
 * version) and a dirty flag that tells whether they need writing out. The private counters are
 * written to JSON through their JsonInclude fields, while the wrapper properties are marked
 * JsonIgnore. Loading fills a missing install time and registers the session-count and lifetime
 * getters in QuestController's blocker table, so quest blockers can read these counters. NeedSave
 * reports the flag and MarkAsSaved clears it.
 */
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.UserData.Payment;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.IAP;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.UserData
{
    public class GeneralData : IUserData
    {
        /// <summary>
        /// Set by any change that should be persisted; only MarkAsSaved clears it.
        /// </summary>
        private bool needSave;
        [JsonInclude] private int runCounter = 0;
        [JsonInclude] int secondsInGame = 0;

        public int installTime;
        public int userDataVersion = 0;
        public string appSaveVersion;
        public string fbUserId;

        [JsonIgnore]
        public int RunCounter
        {
            get
            {
                return runCounter;
            }
            set
            {
                runCounter = value;
                needSave = true;
            }
        }

        [JsonIgnore]
        public int SecondsInGame
        {
            get
            {
                return secondsInGame;
            }
            set
            {
                secondsInGame = value;
                // Marks dirty only on multiples of ten, so a once-per-second increment saves every
                // tenth second: 29 does not set the flag, 30 does.
                if (secondsInGame % 10 == 0)
                    needSave = true;
            }
        }
        public void UpSaveVersion()
        {
            userDataVersion++;
            Invalidate();
        }
        public void DowngradeSaveVersion()
        {
            userDataVersion--;
            Invalidate();
        }

        public void Invalidate()
        {
            needSave = true;
        }

        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject(data, this);
            // Zero means the value was never stored, so the first load stamps the current time.
            if (installTime == 0)
                installTime = GameController.CurrentUnixTime;
            // The table is reached through the class, so these guards stop a second load from
            // adding the same key again; the getters bound are those of the first instance that
            // loaded.
            if (!QuestController.blockerIntFunctors.ContainsKey(QuestController.BlockerType.sessionsCount))
                QuestController.blockerIntFunctors.Add(QuestController.BlockerType.sessionsCount, GetSessionsCount);
            if (!QuestController.blockerIntFunctors.ContainsKey(QuestController.BlockerType.lifetime))
                QuestController.blockerIntFunctors.Add(QuestController.BlockerType.lifetime, GetLifetime);
        }
    
        public bool NeedSave()
        {
            return needSave;
        }

        public void MarkAsSaved()
        {
            needSave = false;
        }

        /// <summary>
        /// The quest type is ignored; the signature matches the blocker table's getters.
        /// </summary>
        public int GetSessionsCount(QuestType type)
        {
            return runCounter;
        }

        public int GetLifetime(QuestType type)
        {
            return secondsInGame;
        }

    }
}
