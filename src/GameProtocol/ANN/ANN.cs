/*
 * Declares the inbox messages. ANN0 fetches the category list as AnnCate entries. ANN1 fetches one
 * category's Announce entries, chosen by a CateId byte.
 */
using System.Collections.Generic;

// Announcements (inbox).
namespace GameProtocol.ANN
{
    // ANN0: inbox categories
    public class ANN0_Request : BaseRequest
    {
    }

    public class ANN0_Response : BaseResponse
    {
        public ANN0_Response() { }
        public ANN0_Response(Dictionary<byte, object> data) : base(data) { }

        public AnnCate[] Cates;
    }

    // ANN1: announcements of one category
    public class ANN1_Request : BaseRequest
    {
        /// <summary>
        /// Same byte type as AnnCate.CateId, the value ANN0 lists for each category, so a category
        /// from that reply can be sent back as is.
        /// </summary>
        public byte CateId;
    }

    public class ANN1_Response : BaseResponse
    {
        public ANN1_Response() { }
        public ANN1_Response(Dictionary<byte, object> data) : base(data) { }

        public Announce[] Announces;
    }

    public class AnnCate : ProtocolObject
    {
        /// <summary>
        /// Each nested object pairs a RegisterType byte with static Serialize and Desserialize
        /// methods that wrap ProtocolObject's Write and Read&lt;T&gt;. No other type in these files
        /// uses 1.
        /// </summary>
        public static byte RegisterType = 1;

        public byte CateId;
        public string CateName;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<AnnCate>(b); }
    }

    public class Announce : ProtocolObject
    {
        public static byte RegisterType = 2;

        public int AnnouneId;
        public string StartTime;
        public string Title;
        public string Content;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<Announce>(b); }
    }
}
