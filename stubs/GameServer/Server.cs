// Stand-in for the game server (another program, not on this machine): it accepts the game's
// connections through the Photon stand-in, decodes each operation with the keys GameProtocol
// defines, answers it from the state it keeps in memory and sends the pushes the game handles.
// The jackpots and the honour boards the games share are kept here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using GameProtocol;
using GameProtocol.ATH;
using GameProtocol.SLT;

namespace GameServer
{
    public partial class Server
    {
        public readonly ServerSettings Settings = new ServerSettings();
        public readonly List<Account> Accounts = new List<Account>();
        public readonly Random Random = new Random();
        private readonly List<Connection> connections = new List<Connection>();

        private const string NotLoggedIn = "Bạn chưa đăng nhập.";

        /// <summary>
        /// The operations that run without a login; any other answers NotLoggedIn to a connection
        /// with no account.
        /// </summary>
        private static readonly HashSet<string> OperationsWithoutLogin = new HashSet<string>
        {
            "UDT0", "ATH0", "ATH1", "ATH2", "ATH5", "ATH6", "ATH7", "ATH8",
            "PAY0", "PAY1", "PAY5", "PAY6", "COU0", "ACC8", "SLT0", "SLT4", "BSF6", "BSF7"
        };

        // A jackpot starts at this many stakes, and each stake adds this part of itself (1/100).
        private const long JackpotSeedStakes = 5000;
        private const long JackpotShare = 100;

        private const int TopGameLength = 20;

        private readonly Dictionary<string, long> jackpots = new Dictionary<string, long>();
        private readonly Dictionary<string, List<TopGame>> topGames = new Dictionary<string, List<TopGame>>();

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
        /// Runs the handler named after the operation's code ("UDT0") with its request decoded;
        /// an operation that needs a login and has none answers the handler's response with
        /// ErrorCode 1, as Error does.
        /// </summary>
        internal BaseResponse Handle(Connection connection, string coderun, Dictionary<byte, object> parameters)
        {
            MethodInfo handler = GetType().GetMethod(coderun, BindingFlags.Instance | BindingFlags.NonPublic);
            if (handler == null)
            {
                Console.WriteLine("[server] no handler for " + coderun);
                return null;
            }
            if (connection.Account == null && !OperationsWithoutLogin.Contains(coderun))
            {
                BaseResponse error = (BaseResponse)Activator.CreateInstance(handler.ReturnType);
                error.ErrorCode = 1;
                error.ErrorMsg = NotLoggedIn;
                return error;
            }
            ProtocolObject request = (ProtocolObject)Activator.CreateInstance(handler.GetParameters()[1].ParameterType);
            request.ReadParameters(parameters);
            return (BaseResponse)handler.Invoke(this, new object[] { connection, request });
        }

        /// <summary>
        /// Puts an item first in the list, which keeps the newest length items.
        /// </summary>
        private static void KeepNewest<T>(List<T> list, T item, int length)
        {
            list.Insert(0, item);
            if (list.Count > length)
            {
                list.RemoveAt(length);
            }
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
            KeepNewest(list, record, length);
        }

        /// <summary>
        /// The account's records, newest first; none when it has none.
        /// </summary>
        private static T[] Records<T>(Dictionary<Account, List<T>> lists, Account account)
        {
            List<T> list;
            return lists.TryGetValue(account, out list) ? list.ToArray() : new T[0];
        }

        /// <summary>
        /// An index picked with the given weights, from one random number below their total.
        /// </summary>
        private int DrawWeighted(int[] weights)
        {
            int total = 0;
            foreach (int weight in weights)
            {
                total += weight;
            }
            int pick = Random.Next(total);
            for (int i = 0; i < weights.Length; i++)
            {
                if (pick < weights[i])
                {
                    return i;
                }
                pick -= weights[i];
            }
            return weights.Length - 1;
        }

        /// <summary>
        /// The 52 cards in order of rank, then suit. A card is its rank (2 .. 14, the ace 14)
        /// followed by its suit digit (0 hearts, 1 diamonds, 2 clubs, 3 spades), as the client
        /// maps card codes to its sprites: 142 is the ace of clubs.
        /// </summary>
        private static List<byte> NewDeck()
        {
            List<byte> deck = new List<byte>();
            for (int rank = 2; rank <= 14; rank++)
            {
                for (int suit = 0; suit < 4; suit++)
                {
                    deck.Add((byte)(rank * 10 + suit));
                }
            }
            return deck;
        }

        /// <summary>
        /// The jackpot of a game at a stake; it starts at JackpotSeedStakes stakes.
        /// </summary>
        public long Jackpot(string gameId, long blind)
        {
            string key = gameId + "/" + blind;
            long jackpot;
            if (!jackpots.TryGetValue(key, out jackpot))
            {
                jackpot = blind * JackpotSeedStakes;
                jackpots[key] = jackpot;
            }
            return jackpot;
        }

        /// <summary>
        /// Adds the share of a stake to the jackpot of a game at that blind.
        /// </summary>
        public void AddToJackpot(string gameId, long blind, long amount)
        {
            jackpots[gameId + "/" + blind] = Jackpot(gameId, blind) + amount;
        }

        /// <summary>
        /// Pays out the whole jackpot and starts it again from its seed.
        /// </summary>
        public long TakeJackpot(string gameId, long blind)
        {
            long jackpot = Jackpot(gameId, blind);
            jackpots[gameId + "/" + blind] = blind * JackpotSeedStakes;
            return jackpot;
        }

        /// <summary>
        /// Puts a win on the game's honour board, which keeps its biggest TopGameLength wins.
        /// </summary>
        public void AddTopGame(string gameId, Account account, long blind, long winCash, string description)
        {
            List<TopGame> tops;
            if (!topGames.TryGetValue(gameId, out tops))
            {
                tops = new List<TopGame>();
                topGames[gameId] = tops;
            }
            string nickname = DisplayName(account);
            tops.Add(new TopGame
            {
                CreateTime = HistoryTime(),
                Nickname = nickname,
                Blind = blind,
                WinCash = winCash,
                Description = description
            });
            // A stable sort: of equal wins the earlier stays above.
            List<TopGame> sorted = tops.OrderByDescending(top => top.WinCash).Take(TopGameLength).ToList();
            tops.Clear();
            tops.AddRange(sorted);
            if (winCash >= Settings.BroadcastWin)
            {
                Broadcast(string.Format("{0} thắng {1} ở {2}", nickname, Utilites.MoneyHelper.FormatAbsoluteWithoutUnit(winCash), gameId));
            }
        }

        private bool IsBlindOf(string gameId, long blind)
        {
            GameConfig game = Settings.Games.Find(g => g.GameId == gameId);
            return game != null && Array.IndexOf(game.Blinds, blind) >= 0;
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
