/*
 * Holds the music and sound mute flags, stores them as compact JSON through LitJson, and keeps
 * SoundsController in step with them. Setting either flag marks the object as needing a save. A
 * saver checks NeedSave and calls MarkAsSaved after writing.
 */
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.UserData
{
    public class SoundData : IUserData
    {
        /// <summary>
        /// Dirty flag, kept out of the JSON so that it is never written or read back.
        /// </summary>
        [JsonIgnore]
        private bool needSave;

        [JsonInclude]
        private bool musicMute;
        [JsonInclude]
        private bool soundMute;

        public SoundData()
        {
        }

        [JsonIgnore]
        public bool MusicMute
        {
            get { return musicMute; }
            set
            {
                musicMute = value;
                needSave = true;
                SoundsController.instance.SetMusicStatus(value);
            }
        }

        [JsonIgnore]
        public bool SoundMute
        {
            get { return soundMute; }
            set
            {
                soundMute = value;
                needSave = true;
                SoundsController.instance.SetSoundStatus(value);
            }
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
            // Writes the stored values straight into the fields of this instance and skips the
            // setters. That is why the controller is updated by hand below and needSave is left as
            // it was.
            JsonMapper.ToObject<SoundData>(data, this);
            SoundsController.instance.SetSoundStatus(SoundMute);
            SoundsController.instance.SetMusicStatus(MusicMute);
        }

        public bool NeedSave()
        {
            return needSave;
        }

        public void MarkAsSaved()
        {
            needSave = false;
        }
        #endregion
    }
}
