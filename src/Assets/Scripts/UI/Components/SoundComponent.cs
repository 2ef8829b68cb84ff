/*
 * Binds one Toggle to the music or sound mute flag selected by type. Init sets the toggle to the
 * opposite of the stored mute flag. ChangeToggleValue, when wired as the toggle's value-changed
 * handler, passes the mute state to OnChangeValue subscribers, switches the on/off labels and
 * sends an analytics design event. The isInit flag keeps the change made by Init itself out of
 * analytics.
 */
using System;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class SoundComponent: MonoBehaviour
    {
        [SerializeField]
        private SoundType type;
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private Text onTextOn;
        [SerializeField]
        private Text onTextOff;
        public event Action<SoundType, bool> OnChangeValue;

        private bool isInit;
        
        public void Init()
        {
            isInit = false;
            bool isOn = false;
            switch (type)
            {
                case SoundType.Music:
                    isOn = !GameController.UserData.soundData.MusicMute;
                    break;
                case SoundType.Sound:
                    isOn = !GameController.UserData.soundData.SoundMute;
                    break;
            }

            // A Toggle does not raise its event when set to its current value, so no callback will
            // come; isInit is set here directly.
            if (toggle.isOn == isOn)
            {
                isInit = true;
            }
            toggle.isOn = isOn;
        }

        public void ChangeToggleValue(bool value)
        {
            // Subscribers receive the mute flag, not the toggle state: switching off (value false)
            // sends (type, true) and logs "off".
            OnChangeValue.SafeInvoke(type, !value);
            onTextOn.gameObject.SetActive(value);
            onTextOff.gameObject.SetActive(!value);
            
            if (isInit)
            {
                switch (type)
                {
                    case SoundType.Music:
                        GAHelper.Instance.DesignEvent("Music", !value ? "off" : "on");
                        break;
                    case SoundType.Sound:
                        GAHelper.Instance.DesignEvent("Sound", !value ? "off" : "on");
                        break;
                }
            }

            isInit = true;
        }
    }
}
