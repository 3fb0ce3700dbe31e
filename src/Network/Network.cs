/*
 * Runs the client side of the server connection. MonoInstance calls Service every frame, and the
 * peer's callbacks arrive inside that call, so PeerListener runs on the main thread and starts
 * reply handlers as coroutines on MonoInstance. Connect rebuilds the peer and empties the listener
 * queues. OnStatusChanged sends successes to OnConnected and losses to OnConnectionLost.
 * OnConnected ends in Ready, or for a logged-in player in an ATH0 relogin whose reply decides
 * between Reconnected and LostSession.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AppConfig;
using CoreBase.Controller;
using ExitGames.Client.Photon;
using GameProtocol;
using GameProtocol.ATH;
using GameProtocol.UDT;
using Listener;
using UnityEngine;

namespace Network
{
    /// <summary>
    /// The connection to the game server. Each request travels as one Photon operation whose
    /// parameters carry its code; the reply with the same code goes to the oldest listener
    /// waiting for it. Pushes go to the PushManager, and connection states to the running
    /// screen controller. A dropped connection is retried; after a retry a logged-in player is
    /// logged in again with the stored session.
    /// </summary>
    public static class Network
    {
        /// <summary>
        /// Every request uses this one operation code; the server tells them apart by the code
        /// under key 0.
        /// </summary>
        public const byte OPERATION_CODE = 1;
        private const int RECONNECT_TRIES = 3;
        private const float RECONNECT_DELAY = 2f;

        private static PhotonPeer peer;
        /// <summary>
        /// One FIFO queue per code: if two SLT1 requests are waiting, the first reply goes to the
        /// first listener, so replies of one code are taken to come back in the order sent.
        /// </summary>
        private static readonly Dictionary<string, Queue<DataListener>> listeners = new Dictionary<string, Queue<DataListener>>();
        private static int reconnectTries;

        public static bool IsNetworkConnected()
        {
            return peer != null && peer.PeerState == PeerStateValue.Connected;
        }

        public static void StartNetwork()
        {
            reconnectTries = 0;
            Connect();
        }

        private static void Connect()
        {
            // Clearing the queues drops every handler still waiting, so no reply meant for the old
            // peer reaches a listener.
            if (peer != null)
            {
                peer.Disconnect();
            }
            listeners.Clear();
            // A fresh PeerListener per peer starts with its connected flag false.
            peer = new PhotonPeer(new PeerListener(), ConnectionProtocol.Udp);
            peer.Connect(ServerConfig.GAMESERVER_HOST, ServerConfig.APPLICATION_NAME);
            Notify(ScreenController.NetworkState.Connecting, null);
        }

        public static void Service()
        {
            if (peer != null)
            {
                peer.Service();
            }
        }

        public static void SendOperation(BaseRequest request, DataListener listener)
        {
            // When not connected, the request is dropped and its listener is never run.
            if (!IsNetworkConnected())
            {
                Debug.Log("Not connected, " + request.CodeRun + " is not sent");
                return;
            }
            if (!listeners.ContainsKey(request.CodeRun))
            {
                listeners[request.CodeRun] = new Queue<DataListener>();
            }
            // Queued before sending, so the reply, which arrives in a later Service call, finds
            // its listener.
            listeners[request.CodeRun].Enqueue(listener);
            peer.OpCustom(OPERATION_CODE, request.ToParameters(), true);
        }

        public static void RegisterPhotonObject(Type type, byte code, SerializeMethod serialize, DeserializeMethod deserialize)
        {
            PhotonPeer.RegisterType(type, code, serialize, deserialize);
        }

        private static void Notify(ScreenController.NetworkState state, object msg)
        {
            if (ScreenController.Current != null)
            {
                ScreenController.Current.HandleNetwork(state, msg);
            }
        }

        private static void OnConnected()
        {
            Notify(ScreenController.NetworkState.Connected, null);
            reconnectTries = 0;
            // A logged-in player gets Reconnected or LostSession from OnRelogin instead of Ready.
            if (ClientConfig.UserInfo.IS_LOGGED_IN)
            {
                ATH0_Request request = new ATH0_Request
                {
                    Username = ClientConfig.UserInfo.UNAME,
                    Password = ClientConfig.UserInfo.PASSWORD,
                    Session = ClientConfig.UserInfo.SESSION
                };
                DataListener listener = new DataListener(OnRelogin);
                request.SenderId = listener.GetHashCode();
                SendOperation(request, listener);
                return;
            }
            Notify(ScreenController.NetworkState.Ready, null);
        }

        private static IEnumerator OnRelogin(string coderun, Dictionary<byte, object> data)
        {
            ATH0_Response response = new ATH0_Response(data);
            // Any error code other than 0 clears the login flag, so the next connect goes straight
            // to Ready.
            if (response.ErrorCode != 0)
            {
                ClientConfig.UserInfo.IS_LOGGED_IN = false;
                Notify(ScreenController.NetworkState.LostSession, response);
                yield break;
            }
            // The new session is kept for the next relogin.
            ClientConfig.UserInfo.SESSION = response.Session;
            ClientConfig.UserInfo.CASH = response.Cash;
            Notify(ScreenController.NetworkState.Reconnected, response);
        }

        private static void OnConnectionLost(bool wasConnected)
        {
            if (wasConnected)
            {
                Notify(ScreenController.NetworkState.Disconnect, null);
            }
            // Trace: a first attempt and three retries all failing raise tries to 1, 2 and 3, and
            // the fourth failure meets 3 and gives Death. Clearing peer stops Service and makes
            // IsNetworkConnected false.
            if (reconnectTries >= RECONNECT_TRIES)
            {
                reconnectTries = 0;
                peer = null;
                Notify(ScreenController.NetworkState.Death, null);
                return;
            }
            reconnectTries++;
            MonoInstance.Instance.StartCoroutine(Reconnect());
        }

        private static IEnumerator Reconnect()
        {
            // A realtime wait, so a Time.timeScale of 0 does not stall the retry.
            yield return new WaitForSecondsRealtime(RECONNECT_DELAY);
            Connect();
        }

        private class PeerListener : IPhotonPeerListener
        {
            private bool connected;

            public void DebugReturn(DebugLevel level, string message)
            {
                Debug.Log(message);
            }

            public void OnOperationResponse(OperationResponse operationResponse)
            {
                // Each reply is routed by the code under key 0, and one with no waiting listener
                // is dropped.
                string coderun = (string)operationResponse.Parameters[ParameterKey.CodeRun];
                Queue<DataListener> waiting;
                if (listeners.TryGetValue(coderun, out waiting) && waiting.Count > 0)
                {
                    MonoInstance.Instance.StartCoroutine(waiting.Dequeue().Handler(coderun, operationResponse.Parameters));
                }
            }

            public void OnStatusChanged(StatusCode statusCode)
            {
                if (statusCode == StatusCode.Connect)
                {
                    connected = true;
                    OnConnected();
                    return;
                }
                bool wasConnected = connected;
                connected = false;
                // Disconnect is taken as an ended connection and is not retried; every other
                // non-Connect status counts as a loss.
                if (statusCode != StatusCode.Disconnect)
                {
                    OnConnectionLost(wasConnected);
                }
            }

            public void OnEvent(EventData eventData)
            {
                string coderun = (string)eventData.Parameters[ParameterKey.CodeRun];
                if (coderun == "UDT0")
                {
                    Notify(ScreenController.NetworkState.UpdateChange, new UDT0_Response(eventData.Parameters));
                    return;
                }
                PushManager.Instance.HandlePush(coderun, eventData.Parameters);
            }
        }
    }
}
