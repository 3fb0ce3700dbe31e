// Stand-in for the Photon client library (ExitGames.Client.Photon): PhotonPeer, the client end of a
// connection, and ServerPeer (stand-in only), the server end, subclassed by the game-server stand-in.
// There is no socket: PhotonPeer.Listen plugs a server in under an address, and every operation,
// response and event still travels as bytes through Protocol. As in Photon, everything reaches the
// listener only inside Service(), on the caller's thread.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        private static readonly Dictionary<string, Func<ServerPeer>> servers = new Dictionary<string, Func<ServerPeer>>();

        private readonly IPhotonPeerListener listener;
        private readonly Queue<byte[]> outgoing = new Queue<byte[]>();
        // From the server, in order: serialized responses and events, or a StatusCode.
        private readonly Queue<KeyValuePair<bool, object>> incoming = new Queue<KeyValuePair<bool, object>>();
        private string address;
        private ServerPeer server;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            this.listener = listener ?? throw new ArgumentNullException(nameof(listener));
        }

        public PeerStateValue PeerState { get; private set; }

        // Stand-in only: where the peer connects. The start program or a test plugs the server in
        // here; the game's code never names it. A null accept stops listening on the address.
        public static void Listen(string serverAddress, Func<ServerPeer> accept)
        {
            if (accept == null)
            {
                servers.Remove(serverAddress);
            }
            else
            {
                servers[serverAddress] = accept;
            }
        }

        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
        {
            return Protocol.Register(customType, code, serializeMethod, constructor);
        }

        public bool Connect(string serverAddress, string applicationName)
        {
            if (PeerState != PeerStateValue.Disconnected)
            {
                return false;
            }
            outgoing.Clear();
            incoming.Clear();
            address = serverAddress;
            PeerState = PeerStateValue.Connecting;
            return true;
        }

        public void Disconnect()
        {
            if (PeerState == PeerStateValue.Disconnected)
            {
                return;
            }
            ServerPeer closed = Close();
            incoming.Clear();
            incoming.Enqueue(new KeyValuePair<bool, object>(false, StatusCode.Disconnect));
            if (closed != null)
            {
                closed.Detach();
                closed.OnDisconnect();
            }
        }

        private ServerPeer Close()
        {
            ServerPeer closed = server;
            server = null;
            outgoing.Clear();
            PeerState = PeerStateValue.Disconnected;
            return closed;
        }

        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            if (PeerState != PeerStateValue.Connected)
            {
                return false;
            }
            outgoing.Enqueue(Protocol.Serialize(new object[] { customOpCode, customOpParameters }));
            return true;
        }

        public void Service()
        {
            if (PeerState == PeerStateValue.Connecting)
            {
                Func<ServerPeer> accept;
                servers.TryGetValue(address ?? string.Empty, out accept);
                if (accept == null)
                {
                    PeerState = PeerStateValue.Disconnected;
                    listener.OnStatusChanged(StatusCode.ExceptionOnConnect);
                    return;
                }
                server = accept();
                server.Attach(this);
                PeerState = PeerStateValue.Connected;
                listener.OnStatusChanged(StatusCode.Connect);
            }
            if (server != null && server.Connected)
            {
                server.OnService();
            }
            // Requests first: the server answers them into the incoming queue.
            while (server != null && server.Connected && outgoing.Count > 0)
            {
                var message = (object[])Protocol.Deserialize(outgoing.Dequeue());
                server.OnOperationRequest(new OperationRequest { OperationCode = (byte)message[0], Parameters = (Dictionary<byte, object>)message[1] });
            }
            // Then what the server sent, in order. What arrives meanwhile waits for the next Service().
            KeyValuePair<bool, object>[] batch = incoming.ToArray();
            incoming.Clear();
            foreach (KeyValuePair<bool, object> item in batch)
            {
                if (item.Value is StatusCode status)
                {
                    if (status == StatusCode.DisconnectByServer)
                    {
                        if (server == null)   // the client closed the connection itself first
                        {
                            continue;
                        }
                        Close().OnDisconnect();
                    }
                    listener.OnStatusChanged(status);
                }
                else if (PeerState == PeerStateValue.Connected)   // else the listener closed it meanwhile: the rest is lost
                {
                    var message = (object[])Protocol.Deserialize((byte[])item.Value);
                    if (item.Key)
                    {
                        listener.OnEvent(new EventData { Code = (byte)message[0], Parameters = (Dictionary<byte, object>)message[1] });
                    }
                    else
                    {
                        listener.OnOperationResponse(new OperationResponse
                        {
                            OperationCode = (byte)message[0],
                            ReturnCode = (short)message[1],
                            DebugMessage = (string)message[2],
                            Parameters = (Dictionary<byte, object>)message[3]
                        });
                    }
                }
            }
        }

        internal void Receive(ServerPeer from, bool isEvent, object item)
        {
            if (server == from)
            {
                incoming.Enqueue(new KeyValuePair<bool, object>(isEvent, item));
            }
        }
    }

    // Stand-in only: the server side of one connection, subclassed by the game-server stand-in.
    public abstract class ServerPeer
    {
        private PhotonPeer peer;

        public bool Connected { get { return peer != null; } }

        public abstract void OnOperationRequest(OperationRequest request);

        // Stand-in only: called on each Service() of the client, so a server can run its clock.
        public virtual void OnService()
        {
        }

        public virtual void OnDisconnect()
        {
        }

        public void SendOperationResponse(OperationResponse response)
        {
            Send(false, new object[] { response.OperationCode, response.ReturnCode, response.DebugMessage, response.Parameters });
        }

        public void SendEvent(EventData eventData)
        {
            Send(true, new object[] { eventData.Code, eventData.Parameters });
        }

        // The server closes the connection: the client gets StatusCode.DisconnectByServer.
        public void Disconnect()
        {
            PhotonPeer closing = peer;
            peer = null;
            closing?.Receive(this, false, StatusCode.DisconnectByServer);
        }

        internal void Attach(PhotonPeer client)
        {
            peer = client;
        }

        internal void Detach()
        {
            peer = null;
        }

        private void Send(bool isEvent, object[] message)
        {
            // What a server sends on a closed connection is lost.
            peer?.Receive(this, isEvent, Protocol.Serialize(message));
        }
    }
}
