/*
 * Plain language settings: the available language names, an integer default and a device-language
 * flag.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Configs
{
    public class LocalizationConfig
    {
        public List<string> languages;
        public int      defaultLanguage;
        public bool     useDeviceLanguage;
    }
}
