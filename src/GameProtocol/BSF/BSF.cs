using System.Collections.Generic;

// Tai Xiu (dice) history.
namespace GameProtocol.BSF
{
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

    public class PlayerWinLose : ProtocolObject
    {
        public static byte RegisterType = 27;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<PlayerWinLose>(b); }
    }

    public class PayCash : ProtocolObject
    {
        public static byte RegisterType = 28;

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

    public class BSFHistoryByUser : ProtocolObject
    {
        public static byte RegisterType = 32;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<BSFHistoryByUser>(b); }
    }
}
