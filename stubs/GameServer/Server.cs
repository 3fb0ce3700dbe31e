// Stand-in for the game server (another program, not on this machine): it accepts the game's
// connections through the Photon stand-in, decodes each operation with the keys GameProtocol
// defines, answers it from the state it keeps in memory and sends the pushes the game handles.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using GameProtocol;

namespace GameServer
{
    public partial class Server
    {
        public readonly ServerSettings Settings = new ServerSettings();
        public readonly List<Account> Accounts = new List<Account>();
        public readonly Random Random = new Random();
        private readonly List<Connection> connections = new List<Connection>();

        /// <summary>
        /// Sends a push to every connection logged in on the account.
        /// </summary>
        public void Push(Account account, string coderun, ProtocolObject push)
        {
            foreach (Connection connection in connections.ToArray())
            {
                if (connection.Account == account)
                {
                    connection.Push(coderun, push);
                }
            }
        }

        /// <summary>
        /// Runs what the server does on its own clock (the rounds of the live games), once per
        /// client frame; the clock is the game time the start runs.
        /// </summary>
        internal void Update()
        {
            UpdateMBS();
            UpdateBSF();
            UpdateHOL();
        }

        partial void UpdateMBS();

        partial void UpdateBSF();

        public ServerPeer Accept()
        {
            Connection connection = new Connection(this);
            connections.Add(connection);
            return connection;
        }

        /// <summary>
        /// Closes every connection, as a lost network would.
        /// </summary>
        public void Drop()
        {
            foreach (Connection connection in connections.ToArray())
            {
                connection.Disconnect();
            }
            connections.Clear();
        }

        internal void Closed(Connection connection)
        {
            connections.Remove(connection);
        }

        /// <summary>
        /// Runs the handler named after the operation's code ("UDT0") with its request decoded.
        /// </summary>
        internal BaseResponse Handle(Connection connection, string coderun, Dictionary<byte, object> parameters)
        {
            MethodInfo handler = GetType().GetMethod(coderun, BindingFlags.Instance | BindingFlags.NonPublic);
            if (handler == null)
            {
                Console.WriteLine("[server] no handler for " + coderun);
                return null;
            }
            ProtocolObject request = (ProtocolObject)Activator.CreateInstance(handler.GetParameters()[1].ParameterType);
            request.ReadParameters(parameters);
            return (BaseResponse)handler.Invoke(this, new object[] { connection, request });
        }

        /// <summary>
        /// Puts a record first in the account's list, which keeps the newest length records.
        /// </summary>
        private static void Record<T>(Dictionary<Account, List<T>> lists, Account account, T record, int length)
        {
            List<T> list;
            if (!lists.TryGetValue(account, out list))
            {
                list = new List<T>();
                lists[account] = list;
            }
            list.Insert(0, record);
            if (list.Count > length)
            {
                list.RemoveAt(length);
            }
        }

        private static T Error<T>(string message) where T : BaseResponse, new()
        {
            return new T { ErrorCode = 1, ErrorMsg = message };
        }
    }

    /// <summary>
    /// The server's side of one client connection.
    /// </summary>
    public class Connection : ServerPeer
    {
        private readonly Server server;

        /// <summary>
        /// The account logged in on this connection, or null.
        /// </summary>
        public Account Account;

        public Connection(Server server)
        {
            this.server = server;
        }

        public override void OnOperationRequest(OperationRequest request)
        {
            string coderun = (string)request.Parameters[ParameterKey.CodeRun];
            BaseResponse response = server.Handle(this, coderun, request.Parameters);
            if (response != null)
            {
                Send(request.OperationCode, coderun, response);
            }
        }

        public void Send(byte operationCode, string coderun, ProtocolObject response)
        {
            Dictionary<byte, object> parameters = response.ToParameters();
            parameters[ParameterKey.CodeRun] = coderun;
            SendOperationResponse(new OperationResponse { OperationCode = operationCode, Parameters = parameters });
        }

        public void Push(string coderun, ProtocolObject push)
        {
            Dictionary<byte, object> parameters = push.ToParameters();
            parameters[ParameterKey.CodeRun] = coderun;
            SendEvent(new EventData { Code = 1, Parameters = parameters });
        }

        public override void OnService()
        {
            server.Update();
        }

        public override void OnDisconnect()
        {
            server.Closed(this);
        }
    }
}
