/*
 * Declares the lucky wheel messages: SPN0 fetches the wheel and the spins left, SPN1 spins it, and
 * SpinItem describes one wheel slot. Neither request has fields, so each sends only its code under
 * key 0.
 */
using System.Collections.Generic;

// Lucky wheel. SpinItem.Type 0 cash, 1 item, 2 free spin.
namespace GameProtocol.SPN
{
    // SPN0: wheel slots and spins left
    public class SPN0_Request : BaseRequest
    {
    }

    public class SPN0_Response : BaseResponse
    {
        public SPN0_Response() { }
        public SPN0_Response(Dictionary<byte, object> data) : base(data) { }

        public SpinItem[] SpinItems;
        public int TotalSpin;
    }

    // SPN1: spin; SpinItems is the single slot won
    public class SPN1_Request : BaseRequest
    {
    }

    public class SPN1_Response : BaseResponse
    {
        public SPN1_Response() { }
        public SPN1_Response(Dictionary<byte, object> data) : base(data) { }

        /// <summary>
        /// One SpinItem, not an array, under key 10, ahead of CurrentCash at 11 and TotalSpin at
        /// 12.
        /// </summary>
        public SpinItem SpinItems;
        public long CurrentCash;
        public int TotalSpin;
    }

    public class SpinItem : ProtocolObject
    {
        public static byte RegisterType = 30;

        public int Index;
        public int Type;
        public long Amount;
        public string Icon;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<SpinItem>(b); }
    }
}
