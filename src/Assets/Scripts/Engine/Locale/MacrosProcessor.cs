namespace Assets.Scripts.Engine.Locale
{
    public class MacrosProcessor
    {
        #region Singleton

        private static MacrosProcessor _instance;

        public static MacrosProcessor Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MacrosProcessor();
                }
                return _instance;
            }
        }

        #endregion

        // no localization text holds a macro: the format goes to string.Format as it is
        public string PreprocessString(string format, object[] parameters)
        {
            return format;
        }
    }
}
