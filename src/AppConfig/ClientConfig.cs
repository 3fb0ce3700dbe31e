using UnityEngine;

namespace AppConfig
{
    /// <summary>
    /// What the client knows about itself and about the logged-in player.
    /// </summary>
    public static class ClientConfig
    {
        public static void InitClient()
        {
            HardWare.IMEI = SystemInfo.deviceUniqueIdentifier;
        }

        public static class HardWare
        {
            public static string IMEI = string.Empty;
            public static byte PLATFORM = 1;
        }

        public static class SoftWare
        {
            public static string VERSION = "1.0.0";
        }

        public static class Language
        {
            public static string LANG = "vi";
        }

        public static class UserInfo
        {
            public enum LoginType { GAME, FACEBOOK }

            public static string UNAME = string.Empty;
            public static string PASSWORD = string.Empty;
            public static long USER_ID;
            public static string DISPLAY_NAME = string.Empty;
            public static string AVATAR = string.Empty;
            public static long CASH;
            public static long CASH_SAFE;
            public static byte VIP;
            public static int VIP_POINT;
            public static string PHONE = string.Empty;
            public static string SESSION = string.Empty;
            public static int TOTAL_SPIN;
            public static bool IS_LOGGED_IN;
            public static LoginType LOGIN_TYPE = LoginType.GAME;
            public static bool IS_ACTIVE_EXCHANGE;
            public static bool IS_ACTIVE_AGENCY;
            public static bool IS_ACTIVE_WELVATO;

            /// <summary>
            /// Forgets the player. The feature flags come from the handshake and stay.
            /// </summary>
            public static void ClearUserInfo()
            {
                UNAME = string.Empty;
                PASSWORD = string.Empty;
                USER_ID = 0;
                DISPLAY_NAME = string.Empty;
                AVATAR = string.Empty;
                CASH = 0;
                CASH_SAFE = 0;
                VIP = 0;
                VIP_POINT = 0;
                PHONE = string.Empty;
                SESSION = string.Empty;
                TOTAL_SPIN = 0;
                IS_LOGGED_IN = false;
                LOGIN_TYPE = LoginType.GAME;
            }
        }
    }
}
