/*
 * Declares the chat messages. MSG0 sends a Message of a given Type, and its push delivers one
 * server message. MSG1 fetches the chat list for a Type as ChatDetail entries. MSG2 pushes several
 * broadcast lines at once.
 */
using System.Collections.Generic;

// Chat and server messages.
namespace GameProtocol.MSG
{
    // MSG0: send a chat message; the push is a message from the server
    public class MSG0_Request : BaseRequest
    {
        /// <summary>
        /// Type is a byte on both the MSG0 and MSG1 requests, so the list MSG1 fetches is selected
        /// by the same kind of value a message is sent with.
        /// </summary>
        public byte Type;
        public string Message;
    }

    public class MSG0_Response : BaseResponse
    {
        public MSG0_Response() { }
        public MSG0_Response(Dictionary<byte, object> data) : base(data) { }
    }

    public class MSG0_Push : BasePush
    {
        public MSG0_Push() { }
        public MSG0_Push(Dictionary<byte, object> data) : base(data) { }

        public string Message;
    }

    // MSG1: chat list
    public class MSG1_Request : BaseRequest
    {
        public byte Type;
    }

    public class MSG1_Response : BaseResponse
    {
        public MSG1_Response() { }
        public MSG1_Response(Dictionary<byte, object> data) : base(data) { }

        public ChatDetail[] Chats;
    }

    // MSG2: broadcast
    public class MSG2_Push : BasePush
    {
        public MSG2_Push() { }
        public MSG2_Push(Dictionary<byte, object> data) : base(data) { }

        public string[] Messages;
    }

    public class ChatDetail : ProtocolObject
    {
        public static byte RegisterType = 9;

        public string Nickname;
        public string Message;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<ChatDetail>(b); }
    }
}
