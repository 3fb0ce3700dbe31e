/*
 * Declares the authentication messages. ATH0 sends Username, Password, Session and SenderId and
 * returns the account profile with cash, VIP level and a Session. Its push carries a Message when
 * the account logs in on another device. ATH1 registers with a Captcha whose image URL ATH6
 * returns, and its success text arrives in ErrorMsg. ATH5 and ATH7 sign in by Facebook profile or
 * DeviceId and answer with a username and password. ATH8 lists each game's blind levels as
 * GameConfig entries.
 */
using System.Collections.Generic;

// Authentication: login, register, logout, Facebook and device login, captcha, game list.
namespace GameProtocol.ATH
{
    // ATH0: login; the push says the account logged in on another device
    public class ATH0_Request : BaseRequest
    {
        public string Username;
        public string Password;
        public string Session;
        public int SenderId;
    }

    public class ATH0_Response : BaseResponse
    {
        public ATH0_Response() { }
        /// <summary>
        /// Most responses and pushes here have this pair: a parameterless constructor, and one that
        /// passes the raw byte-keyed dictionary to its base class.
        /// </summary>
        public ATH0_Response(Dictionary<byte, object> data) : base(data) { }

        public long UserId;
        public string Nickname;
        public string Avatar;
        public long Cash;
        public long CashSafe;
        /// <summary>
        /// VipId is a byte, the same type PAY2_Response returns as VipId after a card top-up.
        /// </summary>
        public byte VipId;
        public string Session;
        public string PhoneNumber;
        public int TotalSpin;
        public string GameId;
    }

    public class ATH0_Push : BasePush
    {
        public ATH0_Push() { }
        public ATH0_Push(Dictionary<byte, object> data) : base(data) { }

        public string Message;
    }

    // ATH1: register (success text in ErrorMsg)
    public class ATH1_Request : BaseRequest
    {
        public string Username;
        public string Password;
        public string Captcha;
        public int SenderId;
    }

    public class ATH1_Response : BaseResponse
    {
        public ATH1_Response() { }
        public ATH1_Response(Dictionary<byte, object> data) : base(data) { }
    }

    // ATH2: logout (the reply is not read)
    public class ATH2_Request : BaseRequest
    {
    }

    /// <summary>
    /// Has only the implicit parameterless constructor, unlike the other responses in this file,
    /// which also take the byte-keyed dictionary.
    /// </summary>
    public class ATH2_Response : BaseResponse
    {
    }

    // ATH5: Facebook login or registration
    public class ATH5_Request : BaseRequest
    {
        public string FacebookID;
        public string Fullname;
        public string Firstname;
        public string Lastname;
        public string Avatar;
        public int SenderId;
    }

    public class ATH5_Response : BaseResponse
    {
        public ATH5_Response() { }
        public ATH5_Response(Dictionary<byte, object> data) : base(data) { }

        /// <summary>
        /// ATH5 and ATH7 both answer with credentials rather than a profile. The casing differs:
        /// Username here, UserName in ATH7_Response.
        /// </summary>
        public string Username;
        public string Password;
    }

    // ATH6: captcha image
    public class ATH6_Request : BaseRequest
    {
    }

    public class ATH6_Response : BaseResponse
    {
        public ATH6_Response() { }
        public ATH6_Response(Dictionary<byte, object> data) : base(data) { }

        public string Url;
    }

    // ATH7: device login
    public class ATH7_Request : BaseRequest
    {
        public string DeviceId;
    }

    public class ATH7_Response : BaseResponse
    {
        public ATH7_Response() { }
        public ATH7_Response(Dictionary<byte, object> data) : base(data) { }

        public string UserName;
        public string Password;
    }

    // ATH8: game list
    public class ATH8_Request : BaseRequest
    {
    }

    public class ATH8_Response : BaseResponse
    {
        public ATH8_Response() { }
        public ATH8_Response(Dictionary<byte, object> data) : base(data) { }

        public GameConfig[] Games;
    }

    public class GameConfig : ProtocolObject
    {
        /// <summary>
        /// No other type in these files uses RegisterType 10.
        /// </summary>
        public static byte RegisterType = 10;

        public string GameId;
        /// <summary>
        /// Blinds holds long values for the game named by GameId; MPK2_Request sends its Blind as
        /// an int.
        /// </summary>
        public long[] Blinds;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<GameConfig>(b); }
    }
}
