/*
 * Declares the SLF spin and history messages and the two objects nested in them. Each request's
 * code comes from its class name, so SLF2_Request travels as "SLF2". Each type's fields take keys
 * from 10 in the order listed, and the static RegisterType and the Serialize/Desserialize pair
 * stay outside that numbering because they are static.
 */
using System.Collections.Generic;

// Pokemon (5-reel slot). Symbol ids are 1-based.
namespace GameProtocol.SLF
{
    // SLF2: spin on the chosen lines; BigType 0 normal, 1 big win, 2 mega win, 3 jackpot
    public class SLF2_Request : BaseRequest
    {
        public int Blind;
        public byte[] Lines;
    }

    public class SLF2_Response : BaseResponse
    {
        public SLF2_Response() { }
        public SLF2_Response(Dictionary<byte, object> data) : base(data) { }

        /// <summary>
        /// Keys run from CurrentCash at 10 through WinLines at 16; inserting a field here moves
        /// every later key.
        /// </summary>
        public long CurrentCash;
        public byte[][] MainSlots;
        public byte BigType;
        public long WinCash;
        public int FreeSpin;
        public long[] Bonus;
        public Slot5WinLine[] WinLines;
    }

    // SLF3: spin history
    public class SLF3_Request : BaseRequest
    {
    }

    public class SLF3_Response : BaseResponse
    {
        public SLF3_Response() { }
        public SLF3_Response(Dictionary<byte, object> data) : base(data) { }

        public Slot5History[] Histories;
    }

    public class Slot5WinLine : ProtocolObject
    {
        public static byte RegisterType = 24;

        public byte Index;
        public long WinCash;
        public byte Icon;

        public static byte[] Serialize(object o) { return Write(o); }
        /// <summary>
        /// Read builds a fresh Slot5WinLine and fills Index, WinCash and Icon from keys 10, 11 and
        /// 12.
        /// </summary>
        public static object Desserialize(byte[] b) { return Read<Slot5WinLine>(b); }
    }

    public class Slot5History : ProtocolObject
    {
        public static byte RegisterType = 25;

        public long GameSession;
        public string CreateTime;
        public long Blind;
        public long TotalBet;
        public long WinCash;
        // The spin's reels and winning lines, for the detail popup
        public byte[][] MainSlots;
        public Slot5WinLine[] WinLines;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<Slot5History>(b); }
    }
}
