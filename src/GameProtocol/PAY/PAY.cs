/*
 * Declares the payment messages. PAY0 lists active category bytes for payment or exchange, and
 * PAY1 lists store products for Google or Apple. PAY5 gives the telcos, card values and rates, and
 * PAY6 gives the SMS packages. Top-ups go through PAY2 with a scratch card, PAY3 with an Apple
 * receipt, or PAY4 with Google signed data and signature, and each returns Cash and a Msg. PAY20
 * returns past charges as ChargingHistory entries.
 */
using System.Collections.Generic;

// Payment: top-up by card, SMS, in-app purchase; rates and histories. Success text of PAY2..PAY4 is in Msg.
namespace GameProtocol.PAY
{
    // PAY0: active categories; Type 0 payment, 1 exchange
    public class PAY0_Request : BaseRequest
    {
        /// <summary>
        /// Type 0 asks for payment categories and 1 for exchange ones; the reply is raw category
        /// bytes, not objects.
        /// </summary>
        public byte Type;
    }

    public class PAY0_Response : BaseResponse
    {
        public PAY0_Response() { }
        public PAY0_Response(Dictionary<byte, object> data) : base(data) { }

        public byte[] Cates;
    }

    // PAY1: in-app products; Type 2 Google, 1 Apple
    public class PAY1_Request : BaseRequest
    {
        /// <summary>
        /// Type 2 is Google and 1 is Apple; the purchase is then sent through PAY4 or PAY3
        /// respectively.
        /// </summary>
        public byte Type;
    }

    public class PAY1_Response : BaseResponse
    {
        public PAY1_Response() { }
        public PAY1_Response(Dictionary<byte, object> data) : base(data) { }

        public Product[] Products;
    }

    // PAY2: scratch-card top-up
    public class PAY2_Request : BaseRequest
    {
        public string Telco;
        public string CardNumber;
        public string Seri;
    }

    public class PAY2_Response : BaseResponse
    {
        public PAY2_Response() { }
        public PAY2_Response(Dictionary<byte, object> data) : base(data) { }

        /// <summary>
        /// Besides Cash, the card top-up also returns VipPoint and VipId, which the store top-up
        /// replies do not carry.
        /// </summary>
        public long Cash;
        public int VipPoint;
        public byte VipId;
        public string Msg;
    }

    // PAY3: Apple billing
    public class PAY3_Request : BaseRequest
    {
        public string Receipt;
    }

    public class PAY3_Response : BaseResponse
    {
        public PAY3_Response() { }
        public PAY3_Response(Dictionary<byte, object> data) : base(data) { }

        public long Cash;
        public string Msg;
    }

    // PAY4: Google billing
    public class PAY4_Request : BaseRequest
    {
        /// <summary>
        /// SignedData and Signature are Google Play's purchase data and its signature, both sent as
        /// strings.
        /// </summary>
        public string SignedData;
        public string Signature;
    }

    public class PAY4_Response : BaseResponse
    {
        public PAY4_Response() { }
        public PAY4_Response(Dictionary<byte, object> data) : base(data) { }

        public long Cash;
        public string Msg;
    }

    // PAY5: telcos, card values and rates
    public class PAY5_Request : BaseRequest
    {
    }

    public class PAY5_Response : BaseResponse
    {
        public PAY5_Response() { }
        public PAY5_Response(Dictionary<byte, object> data) : base(data) { }

        /// <summary>
        /// KindOfCharging and KindOfCashout list card values as longs. RateCharing and RateCashout
        /// are float rates for the two directions.
        /// </summary>
        public TelcoDetail[] TelcoDetails;
        public long[] KindOfCharging;
        public float RateCharing;
        public long[] KindOfCashout;
        public float RateCashout;
    }

    // PAY6: SMS packages
    public class PAY6_Request : BaseRequest
    {
    }

    public class PAY6_Response : BaseResponse
    {
        public PAY6_Response() { }
        public PAY6_Response(Dictionary<byte, object> data) : base(data) { }

        public SmsPackage[] SmsPackages;
        public SmsDetail[] Sms;
    }

    // PAY20: charging history
    public class PAY20_Request : BaseRequest
    {
    }

    public class PAY20_Response : BaseResponse
    {
        public PAY20_Response() { }
        public PAY20_Response(Dictionary<byte, object> data) : base(data) { }

        public ChargingHistory[] Histories;
    }

    public class TelcoDetail : ProtocolObject
    {
        public static byte RegisterType = 5;

        public string TelcoId;
        public string TelcoName;
        public int[] Items;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<TelcoDetail>(b); }
    }

    public class SmsPackage : ProtocolObject
    {
        public static byte RegisterType = 6;

        public string PakageId;
        /// <summary>
        /// Price is a string, while Cash is a long, so the two cannot be compared without parsing
        /// Price.
        /// </summary>
        public string Price;
        public long Cash;
        /// <summary>
        /// Telcos lists telco strings for the package, and the SmsDetail entries in the same PAY6
        /// reply are keyed by a Telco string too.
        /// </summary>
        public string[] Telcos;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<SmsPackage>(b); }
    }

    public class SmsDetail : ProtocolObject
    {
        public static byte RegisterType = 7;

        public string Telco;
        public string Sendnumber;
        public string Code;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<SmsDetail>(b); }
    }

    public class Product : ProtocolObject
    {
        /// <summary>
        /// Product repeats SmsPackage's PakageId, Price and Cash fields without Telcos, under its
        /// own RegisterType 8.
        /// </summary>
        public static byte RegisterType = 8;

        public string PakageId;
        public string Price;
        public long Cash;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<Product>(b); }
    }

    public class ChargingHistory : ProtocolObject
    {
        /// <summary>
        /// RegisterType values 5 to 8 and 34 are used by no other type in these files.
        /// </summary>
        public static byte RegisterType = 34;

        public string CreateTime;
        public long Amount;
        public string Telco;
        public string NumberCard;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<ChargingHistory>(b); }
    }
}
