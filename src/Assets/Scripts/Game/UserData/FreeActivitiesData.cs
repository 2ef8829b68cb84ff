/*
 * Persisted remaining uses of free activities, kept in two lists, one for the tutorial and one
 * outside it. AddData copies a config entry's count, type and id into the matching list.
 * GetActivityData finds an entry, and DecrementCount uses it to spend one use. FromJson ensures
 * both lists exist after loading.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class FreeActivitiesData : IUserData
    {
        [JsonIgnore]
        public bool needSave;

        [JsonInclude]
        private List<OneFreeActivityData> dataForTutor;

        [JsonInclude]
        private List<OneFreeActivityData> dataWithoutTutor;
        /// <summary>
        /// Serialized as a public field. Nothing in this class sets it.
        /// </summary>
        public bool IsInit = false;

        public void AddData(OneFreeActivityConfig activity)
        {
            if (activity.isForTutor)
            {
                if (dataForTutor == null)
                {
                    dataForTutor = new List<OneFreeActivityData>();
                }

                // Entries are not deduplicated. The lookup returns the first match, so later
                // duplicates go unused.
                dataForTutor.Add(new OneFreeActivityData { count = activity.count, type = activity.type, id = activity.id });
            }
            else
            {
                if (dataWithoutTutor == null)
                {
                    dataWithoutTutor = new List<OneFreeActivityData>();
                }

                dataWithoutTutor.Add(new OneFreeActivityData { count = activity.count, type = activity.type, id = activity.id });
            }

        }

        public OneFreeActivityData GetActivityData(FreeActivityType type, int id, bool isTutor)
        {
            if (isTutor)
            {
                // Tutorial entries must match both type and id exactly.
                for (int i = 0; i < dataForTutor.Count; i++)
                {
                    if (dataForTutor[i].type == type && dataForTutor[i].id == id)
                    {
                        return dataForTutor[i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < dataWithoutTutor.Count; i++)
                {
                    if (dataWithoutTutor[i].type == type)
                    {
                        // Outside the tutorial, an entry with id -1 matches any id of its type.
                        // The first entry in list order that matches exactly or is a wildcard
                        // wins. For example, with [(A, -1), (A, 3)], a lookup for id 3 returns the
                        // wildcard entry.
                        if (dataWithoutTutor[i].id != -1 && dataWithoutTutor[i].id == id)
                        {
                            return dataWithoutTutor[i];
                        }

                        if (dataWithoutTutor[i].id == -1)
                        {
                            return dataWithoutTutor[i];
                        }
                    }
                }
            }

            return null;
        }

        public void DecrementCount(FreeActivityType type, int id, bool isTutor)
        {
            OneFreeActivityData data = GetActivityData(type, id, isTutor);

            if (data != null)
            {
                // Decrements with no lower bound and without marking the data dirty. If no entry
                // matches, it returns silently.
                data.count--;
            }
        }

        #region Methods
        
        public void FromJson(string data)
        {
            JsonMapper.ToObject(data, this);
            
            if (dataWithoutTutor == null)
            {
                dataWithoutTutor = new List<OneFreeActivityData>();
            }

            if (dataForTutor == null)
            {
                dataForTutor = new List<OneFreeActivityData>();
            }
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

        public string ToJson()
        {
            var writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        #endregion
    }

    /// <summary>
    /// One free-activity entry holding the remaining count, type and id. In the non-tutorial list,
    /// an id of -1 matches any id.
    /// </summary>
    public class OneFreeActivityData
    {
        public int count;
        public FreeActivityType type;
        public int id;
    }
}
