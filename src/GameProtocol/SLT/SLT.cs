/*
 * Declares the SLT messages for jackpots, the hall of fame and the 3-reel slot, plus the WinLine,
 * Slot3History and TopGame objects carried inside their replies. Requests send their class-name
 * code under key 0 and their fields from key 10. Responses add ErrorCode and ErrorMsg under 1 and
 * 2 ahead of their own fields.
 */
using System.Collections.Generic;

// Slots in general: jackpots, hall of fame, the 3-reel slot.
namespace GameProtocol.SLT
{
    // SLT0: jackpot of a game ("MINI_POKER", "SLOT5", "CAO_THAP") at a stake
    public class SLT0_Request : BaseRequest
    {
        /// <summary>
        /// Sent as Blind under 10 and GameId under 11, with "SLT0" under 0.
        /// </summary>
        public int Blind;
        public string GameId;
    }

    public class SLT0_Response : BaseResponse
    {
        public SLT0_Response() { }
        public SLT0_Response(Dictionary<byte, object> data) : base(data) { }

        public long Jackpot;
        public string IconEvent;
    }

    // SLT4: hall of fame of a game
    public class SLT4_Request : BaseRequest
    {
        public string GameId;
    }

    public class SLT4_Response : BaseResponse
    {
        public SLT4_Response() { }
        public SLT4_Response(Dictionary<byte, object> data) : base(data) { }

        public TopGame[] Tops;
    }

    // SLT1: a spin of the 3-reel slot ("SLOT3") at a stake
    public class SLT1_Request : BaseRequest
    {
        public int Blind;
    }

    public class SLT1_Response : BaseResponse
    {
        public SLT1_Response() { }
        public SLT1_Response(Dictionary<byte, object> data) : base(data) { }

        /// <summary>
        /// Keys: TotalWin 10, Result3x3 11, WinLines 12, WinType 13, Result2x3 14, Cash 15.
        /// </summary>
        public long TotalWin;
        public byte[][] Result3x3;
        public WinLine[] WinLines;
        public byte WinType;
        public byte[][] Result2x3;
        public long Cash;
    }

    // SLT2: the player's spins of the 3-reel slot
    public class SLT2_Request : BaseRequest
    {
    }

    public class SLT2_Response : BaseResponse
    {
        public SLT2_Response() { }
        public SLT2_Response(Dictionary<byte, object> data) : base(data) { }

        /// <summary>
        /// Each Slot3History carries Session through WinType under keys 10 to 14.
        /// </summary>
        public Slot3History[] Histories;
    }

    public class WinLine : ProtocolObject
    {
        /// <summary>
        /// WinLine uses 14, Slot3History 15 and TopGame 16; each custom type registered with Photon
        /// needs its own number.
        /// </summary>
        public static byte RegisterType = 14;

        public byte Index;
        public long WinCash;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<WinLine>(b); }
    }

    public class Slot3History : ProtocolObject
    {
        public static byte RegisterType = 15;

        public long Session;
        public string CreateTime;
        public long Blind;
        public long WinCash;
        public byte WinType;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<Slot3History>(b); }
    }

    public class TopGame : ProtocolObject
    {
        /// <summary>
        /// Static, so it is not among the fields sent; only CreateTime through Description travel,
        /// under keys 10 to 14.
        /// </summary>
        public static byte RegisterType = 16;

        public string CreateTime;
        public string Nickname;
        public long Blind;
        public long WinCash;
        public string Description;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<TopGame>(b); }
    }
}
