/*
 * Stores the location grade level, which starts at 1, and a needSave flag kept out of JSON.
 * gradeLevel is a plain field, so a change to it is marked for saving only through Invalidate or
 * by setting needSave.
 */
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.UserData
{
    public class LocationData : IUserData
    {
        public int gradeLevel = 1;
        [JsonIgnore] public  bool needSave = false;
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
    }
}
