/*
 * Declares the event messages. EVN1 returns a list of Popup entries, each a Title and Content.
 * EventDetail is registered for serialization but declares no fields.
 */
using System.Collections.Generic;

// Events and event popups.
namespace GameProtocol.EVN
{
    // EVN1: event popups
    public class EVN1_Request : BaseRequest
    {
    }

    public class EVN1_Response : BaseResponse
    {
        public EVN1_Response() { }
        public EVN1_Response(Dictionary<byte, object> data) : base(data) { }

        public Popup[] Popups;
    }

    public class EventDetail : ProtocolObject
    {
        /// <summary>
        /// Types 11 and 26 are used by no other type in these files.
        /// </summary>
        public static byte RegisterType = 11;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<EventDetail>(b); }
    }

    public class Popup : ProtocolObject
    {
        public static byte RegisterType = 26;

        public string Title;
        public string Content;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<Popup>(b); }
    }
}
