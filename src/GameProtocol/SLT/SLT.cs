using System.Collections.Generic;

// Slots in general: jackpots, hall of fame, the 3-reel slot.
namespace GameProtocol.SLT
{
    // SLT0: jackpot of a game ("MINI_POKER", "SLOT5", "CAO_THAP") at a stake
    public class SLT0_Request : BaseRequest
    {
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

    public class WinLine : ProtocolObject
    {
        public static byte RegisterType = 14;

        public byte Index;
        public long WinCash;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<WinLine>(b); }
    }

    public class Slot3History : ProtocolObject
    {
        public static byte RegisterType = 15;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<Slot3History>(b); }
    }

    public class TopGame : ProtocolObject
    {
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
