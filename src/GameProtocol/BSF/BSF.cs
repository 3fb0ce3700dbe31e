using System.Collections.Generic;

// Tai Xiu (dice) table: 29 betting doors, rounds, players and history.
// Doors (Slot): 0-5 single 1-6, 6-19 total 4-17, 20 small (Xỉu), 21 any triple, 22 big (Tài),
// 23-28 triple 1-6. Winning slots also use 29-34 (a double of 1-6) and 35-40 (a triple of 1-6)
// for the single doors.
namespace GameProtocol.BSF
{
    // BSF0: join the table; GameState 0 betting, 1 shaking (bets closed), 2 result
    public class BSF0_Request : BaseRequest
    {
    }

    public class BSF0_Response : BaseResponse
    {
        public BSF0_Response() { }
        public BSF0_Response(Dictionary<byte, object> data) : base(data) { }

        public long GameSession;
        public byte GameState;
        public long RemainTime;
        public byte[] Dices;
        public long[] DoorTotals;
        public long[] MyBets;
        public string[] Usernames;
        public long[] Cashes;
        public string[] Avatars;
        public long CurrentCash;
    }

    // BSF1: bet on a door
    public class BSF1_Request : BaseRequest
    {
        public byte Slot;
        public long CashBet;
    }

    public class BSF1_Response : BaseResponse
    {
        public BSF1_Response() { }
        public BSF1_Response(Dictionary<byte, object> data) : base(data) { }

        public byte Slot;
        public long CashBet;
        public long DoorTotal;
        public long CurrentCash;
    }

    // BSF2: another player's bet
    public class BSF2_Push : BasePush
    {
        public BSF2_Push() { }
        public BSF2_Push(Dictionary<byte, object> data) : base(data) { }

        public string Username;
        public byte Slot;
        public long CashBet;
        public long DoorTotal;
        public long CurrentCash;
    }

    // BSF3: a new round takes bets
    public class BSF3_Push : BasePush
    {
        public BSF3_Push() { }
        public BSF3_Push(Dictionary<byte, object> data) : base(data) { }

        public long GameSession;
        public long RemainTime;
    }

    // BSF4: the round's result: the dice, the winning slots, each bettor's win and the payouts
    public class BSF4_Push : BasePush
    {
        public BSF4_Push() { }
        public BSF4_Push(Dictionary<byte, object> data) : base(data) { }

        public long GameSession;
        public byte[] Dices;
        public byte[] WinSlots;
        public PlayerWinLose[] Players;
        public PayCash[] Pays;
    }

    // BSF5: the players at the table
    public class BSF5_Push : BasePush
    {
        public BSF5_Push() { }
        public BSF5_Push(Dictionary<byte, object> data) : base(data) { }

        public string[] Usernames;
        public long[] Cashes;
        public string[] Avatars;
    }

    // BSF6: leave the table
    public class BSF6_Request : BaseRequest
    {
    }

    public class BSF6_Response : BaseResponse
    {
        public BSF6_Response() { }
        public BSF6_Response(Dictionary<byte, object> data) : base(data) { }
    }

    // BSF7: result history
    public class BSF7_Request : BaseRequest
    {
    }

    public class BSF7_Response : BaseResponse
    {
        public BSF7_Response() { }
        public BSF7_Response(Dictionary<byte, object> data) : base(data) { }

        public BSFHistory[] Histories;
    }

    // BSF8: the player's own rounds
    public class BSF8_Request : BaseRequest
    {
    }

    public class BSF8_Response : BaseResponse
    {
        public BSF8_Response() { }
        public BSF8_Response(Dictionary<byte, object> data) : base(data) { }

        public BSFHistoryByUser[] Histories;
    }

    // BSF9: chat at the table; the push is a player's message
    public class BSF9_Request : BaseRequest
    {
        public string Message;
    }

    public class BSF9_Response : BaseResponse
    {
        public BSF9_Response() { }
        public BSF9_Response(Dictionary<byte, object> data) : base(data) { }
    }

    public class BSF9_Push : BasePush
    {
        public BSF9_Push() { }
        public BSF9_Push(Dictionary<byte, object> data) : base(data) { }

        public string Username;
        public string Message;
    }

    // A bettor's round: WinCash is what the doors paid back, stakes included
    public class PlayerWinLose : ProtocolObject
    {
        public static byte RegisterType = 27;

        public string Username;
        public long WinCash;
        public long CurrentCash;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<PlayerWinLose>(b); }
    }

    // What a winning door pays a player on top of the stake
    public class PayCash : ProtocolObject
    {
        public static byte RegisterType = 28;

        public string Username;
        public byte Slot;
        public long Cash;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<PayCash>(b); }
    }

    public class SlotPayCash : ProtocolObject
    {
        public static byte RegisterType = 29;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<SlotPayCash>(b); }
    }

    public class BSFHistory : ProtocolObject
    {
        public static byte RegisterType = 31;

        public long GameSession;
        public byte[] WinSlots;
        public byte[] Dices;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<BSFHistory>(b); }
    }

    // DoorBets: "door-amount" per door bet; TotalMoney: won minus staked
    public class BSFHistoryByUser : ProtocolObject
    {
        public static byte RegisterType = 32;

        public long GameSession;
        public long TotalMoney;
        public string[] DoorBets;
        public byte[] Dices;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<BSFHistoryByUser>(b); }
    }
}
