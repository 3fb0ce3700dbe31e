// Stand-in for the Photon client library (ExitGames.Client.Photon): the delegates, enums, listener
// interface and message classes the game's network layer uses, with Photon's names and values.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public delegate byte[] SerializeMethod(object customObject);

    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    public enum ConnectionProtocol { Udp }

    /// <summary>
    /// DebugLevel has no members in this stub, unlike Photon's, which names levels such as ERROR,
    /// WARNING and INFO.
    /// </summary>
    public enum DebugLevel { }

    public enum StatusCode
    {
        Connect = 1024,
        Disconnect = 1025,
        ExceptionOnConnect = 1023,
        DisconnectByServer = 1041
    }

    public enum PeerStateValue : byte { Disconnected = 0, Connecting = 1, Connected = 3 }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);

        void OnOperationResponse(OperationResponse operationResponse);

        void OnStatusChanged(StatusCode statusCode);

        void OnEvent(EventData eventData);
    }

    public class OperationRequest
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters;
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;
    }
}
