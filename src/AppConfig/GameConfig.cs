namespace AppConfig
{
    public static class GameConfig
    {
        /// <summary>
        /// Modules of the push codes: "ATH0" belongs to "ATH".
        /// </summary>
        public static class RequestCode
        {
            public const string ATH = "ATH";
            public const string ACC = "ACC";
            public const string MSG = "MSG";
        }

        /// <summary>
        /// Keys of the values kept in the DataDispatcher.
        /// </summary>
        public static class KeyDatadispatcher
        {
            public const string HOME = "HOME";
            public const string BUNDLE_URL = "BUNDLE_URL";
            public const string LATEST_VERSION = "LATEST_VERSION";
            public const string HOTLINE = "HOTLINE";
            public const string POLICY = "POLICY";
            public const string FANPAGE_URL = "FANPAGE_URL";
            public const string WELVATO_URL = "WELVATO_URL";
            public const string WELVATO_IMG = "WELVATO_IMG";
        }
    }
}
