using System.Collections.Generic;
using GameProtocol.MPK;

// Cao Thap (high/low). Cards are rank*10 + suit; below 20 means no card.
namespace GameProtocol.HOL
{
    // HOL0: current round state
    public class HOL0_Request : BaseRequest
    {
    }

    public class HOL0_Response : BaseResponse
    {
        public HOL0_Response() { }
        public HOL0_Response(Dictionary<byte, object> data) : base(data) { }

        public long Blind;
        public byte CurrentCard;
        public byte[] CardHistories;
        public long CurrentBlind;
        public long HighCash;
        public long LowCash;
        public int RemainTime;
        public byte JackpotCards;
    }

    // HOL1: start a round at a stake
    public class HOL1_Request : BaseRequest
    {
        public long Blind;
    }

    public class HOL1_Response : BaseResponse
    {
        public HOL1_Response() { }
        public HOL1_Response(Dictionary<byte, object> data) : base(data) { }

        public long CurrentCash;
        public byte CurrentCard;
        public byte[] CardHistories;
        public byte JackpotCards;
        public long CurrentBlind;
        public long HighCash;
        public long LowCash;
        public int RemainTime;
    }

    // HOL2: guess; 2 higher, 1 lower, 0 cash out
    public class HOL2_Request : BaseRequest
    {
        public byte Choice;
    }

    public class HOL2_Response : BaseResponse
    {
        public HOL2_Response() { }
        public HOL2_Response(Dictionary<byte, object> data) : base(data) { }

        public long CurrentCash;
        public byte CurrentCard;
        public byte[] CardHistories;
        public byte JackpotCards;
        public long CurrentBlind;
        public long HighCash;
        public long LowCash;
        public int RemainTime;
        public bool IsContinue;
    }

    // HOL3: the player's rounds, newest first; a round is a PokerHistory of its cards
    public class HOL3_Request : BaseRequest
    {
    }

    public class HOL3_Response : BaseResponse
    {
        public HOL3_Response() { }
        public HOL3_Response(Dictionary<byte, object> data) : base(data) { }

        public PokerHistory[] Histories;
    }

    // HOL5: the server closed the round
    public class HOL5_Push : BasePush
    {
        public HOL5_Push() { }
        public HOL5_Push(Dictionary<byte, object> data) : base(data) { }

        public long CurrentCash;
        public long CurrentBlind;
    }
}
