/*
 * Declares the over/under dice messages. MBS1 reports the round: session, state, remaining time,
 * dice, past results, and the big and small totals, counts and amounts. MBS2 places a bet on one
 * slot and returns the new CurrentCash. MBS0_Push settles a round with WinCash and CurrentCash.
 * MBS3 lists the player's rounds as BigSmallHistory entries.
 */
using System.Collections.Generic;

// Tren Duoi (over/under dice).
namespace GameProtocol.MBS
{
    // MBS1: round state; GameState 0 betting, 1 result, 2 refund; the push settles a round
    public class MBS1_Request : BaseRequest
    {
    }

    public class MBS1_Response : BaseResponse
    {
        public MBS1_Response() { }
        public MBS1_Response(Dictionary<byte, object> data) : base(data) { }

        public long GameSession;
        public byte GameState;
        public long RemainTime;
        public byte[] Dices;
        /// <summary>
        /// Histories here holds one byte per past round, unlike MBS3's BigSmallHistory objects.
        /// </summary>
        public byte[] Histories;
        public long BigBet;
        public long SmallBet;
        public long BigMoney;
        public long SmallMoney;
        public int BigCount;
        public int SmallCount;
    }

    /// <summary>
    /// MBS0_Push sits under MBS1 because it settles the round that MBS1 reports; this file has no
    /// MBS0 request.
    /// </summary>
    public class MBS0_Push : BasePush
    {
        public MBS0_Push() { }
        public MBS0_Push(Dictionary<byte, object> data) : base(data) { }

        public long WinCash;
        public long CurrentCash;
    }

    // MBS2: place a bet; Slot 1 up, 0 down
    public class MBS2_Request : BaseRequest
    {
        public byte Slot;
        public long CashBet;
    }

    public class MBS2_Response : BaseResponse
    {
        public MBS2_Response() { }
        public MBS2_Response(Dictionary<byte, object> data) : base(data) { }

        public long CurrentCash;
    }

    // MBS3: the player's own rounds, newest first
    public class MBS3_Request : BaseRequest
    {
    }

    public class MBS3_Response : BaseResponse
    {
        public MBS3_Response() { }
        public MBS3_Response(Dictionary<byte, object> data) : base(data) { }

        public BigSmallHistory[] Histories;
    }

    public class BigSmallHistory : ProtocolObject
    {
        public static byte RegisterType = 23;

        public long GameSession;
        public string CreateTime;
        public long TotalBigBet;
        public long TotalSmallBet;
        public long TotalBigRefund;
        public long TotalSmallRefund;
        public byte[] Dices;
        public long WinCash;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<BigSmallHistory>(b); }
    }
}
