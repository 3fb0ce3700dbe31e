/*
 * Declares the Mini Poker messages. MPK2 spins at an int Blind and returns the dealt Cards, a hand
 * Rank, WinCash and the new CurrentCash. MPK3 returns recent hands as PokerHistory entries.
 */
using System.Collections.Generic;

// Mini Poker.
namespace GameProtocol.MPK
{
    // MPK2: spin; Rank 0..10 (10 = jackpot)
    public class MPK2_Request : BaseRequest
    {
        public int Blind;
    }

    public class MPK2_Response : BaseResponse
    {
        public MPK2_Response() { }
        public MPK2_Response(Dictionary<byte, object> data) : base(data) { }

        public long CurrentCash;
        public byte[] Cards;
        public byte Rank;
        public long WinCash;
    }

    // MPK3: the player's last hands
    public class MPK3_Request : BaseRequest
    {
    }

    public class MPK3_Response : BaseResponse
    {
        public MPK3_Response() { }
        public MPK3_Response(Dictionary<byte, object> data) : base(data) { }

        public PokerHistory[] Histories;
    }

    /// <summary>
    /// PokerHistory is also used by HOL3 in Cao Thap, which imports this namespace, so a field
    /// change here affects both games.
    /// </summary>
    public class PokerHistory : ProtocolObject
    {
        public static byte RegisterType = 22;

        public long GameSession;
        public string CreateTime;
        public long Blind;
        public long WinCash;
        public byte[] Cards;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<PokerHistory>(b); }
    }
}
