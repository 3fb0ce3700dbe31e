/*
 * Keeps the client's settings and the logged-in player's data in static fields that any code can
 * read and write. InitClient fills in the device identifier from SystemInfo, and the other fields
 * start with the values written here. Sound tracks a set of playing ids behind two switches.
 * UserInfo.ClearUserInfo puts the player's fields back to their starting values.
 */
using UnityEngine;

namespace AppConfig
{
    /// <summary>
    /// What the client knows about itself and about the logged-in player.
    /// </summary>
    public static class ClientConfig
    {
        /// <summary>
        /// Until this runs, IMEI is the empty string it starts with.
        /// </summary>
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

        /// <summary>
        /// Sound settings and what plays. There is no audio device here, so a sound only marks
        /// what would be heard.
        /// </summary>
        public static class Sound
        {
            public enum SoundId { Background_Pokemon, Background_Slot33, Slot_ItemMoving, Slot_ItemMoved, Slot_WinLines, Slot_WinLine, Slot33_win_lines, Slot33_win_mega, Slot33_win_jackpot, Slot33_line_win, TaiXiu_shake, TaiXiu_OpenBowl }

            /// <summary>
            /// ENABLE gates PlaySound and ENABLE_BGSOUND gates PlayLoopSound. Switching either one
            /// off later does not remove ids already in PLAYING.
            /// </summary>
            public static bool ENABLE = true;
            public static bool ENABLE_BGSOUND = true;
            /// <summary>
            /// This is a set, so playing the same id twice leaves one entry, and a single StopSound
            /// removes it.
            /// </summary>
            public static readonly System.Collections.Generic.HashSet<SoundId> PLAYING = new System.Collections.Generic.HashSet<SoundId>();

            public static void PlaySound(SoundId id)
            {
                if (ENABLE)
                {
                    PLAYING.Add(id);
                }
            }

            public static void PlayLoopSound(SoundId id)
            {
                if (ENABLE_BGSOUND)
                {
                    PLAYING.Add(id);
                }
            }

            public static void StopSound(SoundId id)
            {
                PLAYING.Remove(id);
            }

            /// <summary>
            /// Clears the whole set, effects as well as loops. The overload that takes an id
            /// removes only that one, the same as StopSound.
            /// </summary>
            public static void StopBackgroundSound()
            {
                PLAYING.Clear();
            }

            public static void StopBackgroundSound(SoundId id)
            {
                PLAYING.Remove(id);
            }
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
