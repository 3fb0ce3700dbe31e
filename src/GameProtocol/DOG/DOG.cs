// Dog racing; its view is not in src, so its types are only registered.
namespace GameProtocol.DOG
{
    /// <summary>
    /// Player lives in GameProtocol.DOG; code that also imports another namespace with a Player
    /// type must qualify the name.
    /// </summary>
    public class Player : ProtocolObject
    {
        /// <summary>
        /// RegisterTypes 17 to 21 go to the five types in this file, in order. None declares
        /// fields, so each holds only its registration and the Write and Read&lt;T&gt; wrappers.
        /// </summary>
        public static byte RegisterType = 17;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<Player>(b); }
    }

    public class Segment : ProtocolObject
    {
        public static byte RegisterType = 18;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<Segment>(b); }
    }

    public class DogRacing : ProtocolObject
    {
        public static byte RegisterType = 19;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<DogRacing>(b); }
    }

    public class DogRacingHistory : ProtocolObject
    {
        public static byte RegisterType = 20;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<DogRacingHistory>(b); }
    }

    /// <summary>
    /// Read&lt;DogRacingHistoryByUser&gt; names this exact type, so copying a wrapper to a new type
    /// needs the type argument changed as well.
    /// </summary>
    public class DogRacingHistoryByUser : ProtocolObject
    {
        public static byte RegisterType = 21;

        public static byte[] Serialize(object o) { return Write(o); }
        public static object Desserialize(byte[] b) { return Read<DogRacingHistoryByUser>(b); }
    }
}
