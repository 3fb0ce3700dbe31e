/*
 * Declares the message classes of the account module. Each operation has a request with the fields
 * sent and a response whose dictionary constructor hands the received data to its base class, with
 * the fields read back. ACC5 also has a push for the receiving player. VipDetail, Distributor and
 * GiveCashHistory are records carried in arrays; each has a register type byte and static
 * Serialize and Desserialize methods that wrap the ProtocolObject Write and Read.
 */
using System.Collections.Generic;

// Account: user info, safe box, OTP, giving cash, agencies, gift codes, VIP table, histories.
namespace GameProtocol.ACC
{
    // ACC0: get user info
    public class ACC0_Request : BaseRequest
    {
        public string Username;
    }

    public class ACC0_Response : BaseResponse
    {
        /// <summary>
        /// The parameterless constructor leaves every field at its default; the dictionary
        /// constructor passes the data to the BaseResponse constructor.
        /// </summary>
        public ACC0_Response() { }
        public ACC0_Response(Dictionary<byte, object> data) : base(data) { }

        public long UserId;
        public string Username;
        public string Nickname;
        public long Cash;
        public long CashSafe;
        /// <summary>
        /// VipId and VipPoint have the same types in the ACC5 push below, where they are copied
        /// into the user info.
        /// </summary>
        public byte VipId;
        public int VipPoint;
        public string Avatar;
        public string PhoneNumber;
    }

    // ACC1: change user info (success text in ErrorMsg)
    public class ACC1_Request : BaseRequest
    {
        public string Nickname;
        public string OldPassword;
        public string Password;
        public string PhoneNumber;
        public string Avatar;
        /// <summary>
        /// As an int, an OTP typed as 012345 is sent as 12345, so any leading zero is lost.
        /// </summary>
        public int Otp;
    }

    public class ACC1_Response : BaseResponse
    {
        public ACC1_Response() { }
        public ACC1_Response(Dictionary<byte, object> data) : base(data) { }
    }

    // ACC2: VIP table
    public class ACC2_Request : BaseRequest
    {
    }

    public class ACC2_Response : BaseResponse
    {
        public ACC2_Response() { }
        public ACC2_Response(Dictionary<byte, object> data) : base(data) { }

        public VipDetail[] VipDetails;
    }

    // ACC3: deposit into the safe box (ErrorCode 2: phone number needed)
    public class ACC3_Request : BaseRequest
    {
        public long Cash;
    }

    public class ACC3_Response : BaseResponse
    {
        public ACC3_Response() { }
        public ACC3_Response(Dictionary<byte, object> data) : base(data) { }

        public long Cash;
        public long CashSafe;
    }

    // ACC4: withdraw from the safe box
    public class ACC4_Request : BaseRequest
    {
        public long Cash;
        /// <summary>
        /// Withdrawal carries an OTP, while the deposit request above carries only the amount.
        /// </summary>
        public int OTP;
    }

    public class ACC4_Response : BaseResponse
    {
        public ACC4_Response() { }
        public ACC4_Response(Dictionary<byte, object> data) : base(data) { }

        /// <summary>
        /// Both balances come back, so the client can set the wallet and the safe box from the
        /// server's values after the move.
        /// </summary>
        public long Cash;
        public long CashSafe;
    }

    // ACC5: give cash to an agency or user; the push tells the receiver
    public class ACC5_Request : BaseRequest
    {
        /// <summary>
        /// The receiver is named by a numeric UserId, not by a name.
        /// </summary>
        public long UserId;
        public long Cash;
        public string Note;
        public int OTP;
    }

    public class ACC5_Response : BaseResponse
    {
        public ACC5_Response() { }
        public ACC5_Response(Dictionary<byte, object> data) : base(data) { }

        public long Cash;
    }

    public class ACC5_Push : BasePush
    {
        public ACC5_Push() { }
        public ACC5_Push(Dictionary<byte, object> data) : base(data) { }

        /// <summary>
        /// The receiver's new balance: the slot screen writes it straight into the user info along
        /// with VipId and VipPoint instead of adding it.
        /// </summary>
        public long Cash;
        public byte VipId;
        public int VipPoint;
        public string Message;
    }

    // ACC6: request an OTP (ErrorCode 2: phone number needed)
    public class ACC6_Request : BaseRequest
    {
        public string PhoneNumber;
    }

    public class ACC6_Response : BaseResponse
    {
        public ACC6_Response() { }
        public ACC6_Response(Dictionary<byte, object> data) : base(data) { }

        public long Cash;
        public long CashSafe;
    }

    // ACC8: agency list
    public class ACC8_Request : BaseRequest
    {
    }

    public class ACC8_Response : BaseResponse
    {
        public ACC8_Response() { }
        public ACC8_Response(Dictionary<byte, object> data) : base(data) { }

        public Distributor[] Distributors;
    }

    // ACC9: redeem a gift code
    public class ACC9_Request : BaseRequest
    {
        public string GiftCode;
        public string Captcha;
    }

    public class ACC9_Response : BaseResponse
    {
        public ACC9_Response() { }
        public ACC9_Response(Dictionary<byte, object> data) : base(data) { }

        public long Cash;
    }

    // ACC50: transfer history
    public class ACC50_Request : BaseRequest
    {
    }

    public class ACC50_Response : BaseResponse
    {
        public ACC50_Response() { }
        public ACC50_Response(Dictionary<byte, object> data) : base(data) { }

        public GiveCashHistory[] Histories;
    }

    public class VipDetail : ProtocolObject
    {
        /// <summary>
        /// Each protocol object here has its own type byte: 3, 4 and 33 in this module.
        /// </summary>
        public static byte RegisterType = 3;

        public int MinVip;
        public string VipName;

        public static byte[] Serialize(object o) { return Write(o); }
        /// <summary>
        /// Both methods only forward to the base class's Write and Read&lt;VipDetail&gt;, and the
        /// type argument makes Read build a VipDetail.
        /// </summary>
        public static object Desserialize(byte[] b) { return Read<VipDetail>(b); }
    }

    public class Distributor : ProtocolObject
    {
        public static byte RegisterType = 4;

        public long Id;
        public string Name;
        public string PhoneNumber;
        public string Address;
        public string FbUrl;
        public byte Level;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<Distributor>(b); }
    }

    public class GiveCashHistory : ProtocolObject
    {
        public static byte RegisterType = 33;

        /// <summary>
        /// The time arrives as text, not as a parsed date.
        /// </summary>
        public string CreateTime;
        public long Transaction;
        public long Amount;
        public long CurrentCash;
        public string Receiver;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<GiveCashHistory>(b); }
    }
}
