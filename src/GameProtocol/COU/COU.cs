/*
 * Declares the cash-out messages. COU0 lists exchangeable ItemCashout entries with their Price.
 * COU1 spends Cash on an item or a telco card and replies with a Cash value. COU2 returns past
 * exchanges as CashoutHistory entries carrying the card number, serial, time and Status.
 */
using System.Collections.Generic;

// Cash-out (exchange).
namespace GameProtocol.COU
{
    // COU0: exchangeable items
    public class COU0_Request : BaseRequest
    {
    }

    public class COU0_Response : BaseResponse
    {
        public COU0_Response() { }
        public COU0_Response(Dictionary<byte, object> data) : base(data) { }

        public ItemCashout[] Items;
    }

    // COU1: exchange cash for a card or an item (success text in ErrorMsg)
    public class COU1_Request : BaseRequest
    {
        public string ItemId;
        public string Telco;
        /// <summary>
        /// Cash is an int here, while ItemCashout.Price and the reply's Cash are longs.
        /// </summary>
        public int Cash;
    }

    public class COU1_Response : BaseResponse
    {
        public COU1_Response() { }
        public COU1_Response(Dictionary<byte, object> data) : base(data) { }

        public long Cash;
    }

    // COU2: exchange history
    public class COU2_Request : BaseRequest
    {
    }

    public class COU2_Response : BaseResponse
    {
        public COU2_Response() { }
        public COU2_Response(Dictionary<byte, object> data) : base(data) { }

        public CashoutHistory[] CashoutHistories;
    }

    public class CashoutHistory : ProtocolObject
    {
        /// <summary>
        /// RegisterType 12 and 13, used by the two nested types here, belong to no other type in
        /// these files.
        /// </summary>
        public static byte RegisterType = 12;

        public string ItemId;
        public string NumberCard;
        public string Seri;
        /// <summary>
        /// TimeCashout and Status arrive as strings, not as a parsed time or a code.
        /// </summary>
        public string TimeCashout;
        public long Price;
        public string Status;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<CashoutHistory>(b); }
    }

    public class ItemCashout : ProtocolObject
    {
        public static byte RegisterType = 13;

        public string ItemId;
        public string ItemName;
        public long Price;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<ItemCashout>(b); }
    }
}
