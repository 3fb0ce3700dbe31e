// Stand-in for the game server: the Tai Xiu table (BSF). Rounds run on the server's clock: a
// betting countdown, the dealer shaking, then three dice from its own random numbers. Each of the
// 29 doors wins or loses by them; a winning bet is paid by its door's odds with the stake back,
// and the result phase lasts until the next round. The players who joined the table get its
// pushes: the others' bets, each new round, the result, the players and their chat. It keeps the
// last results and each player's own rounds.
using System;
using System.Collections.Generic;
using GameProtocol;
using GameProtocol.BSF;
using UnityEngine;

namespace GameServer
{
    public partial class Server
    {
        private const byte TaiXiuBetting = 0;
        private const byte TaiXiuShaking = 1;
        private const byte TaiXiuResult = 2;

        // Seconds of each phase.
        private const float TaiXiuBetTime = 20f;
        private const float TaiXiuShakeTime = 3f;
        private const float TaiXiuResultTime = 10f;

        // Doors: 0-5 single 1-6, 6-19 total 4-17, 20 small, 21 any triple, 22 big, 23-28 triple 1-6.
        private const int TaiXiuDoors = 29;
        private const byte TaiXiuSmall = 20;
        private const byte TaiXiuAnyTriple = 21;
        private const byte TaiXiuBig = 22;

        // Results kept and sent, rounds kept per player, and the longest chat message.
        private const int TaiXiuResultCount = 50;
        private const int TaiXiuResultsSent = 20;
        private const int TaiXiuHistoryCount = 20;
        private const int TaiXiuChatLength = 100;

        // What a total pays per unit staked, by the total (4 to 17).
        private static readonly long[] TaiXiuTotalOdds = { 0, 0, 0, 0, 50, 18, 14, 12, 8, 6, 6, 6, 6, 8, 12, 14, 18, 50 };

        private long taiXiuSession;
        private byte taiXiuState;
        private float taiXiuStateEnd = -1f;
        private byte[] taiXiuDices = new byte[3];
        private readonly long[] taiXiuDoorTotals = new long[TaiXiuDoors];

        // The bets of this round per player, indexed by door.
        private readonly Dictionary<Account, long[]> taiXiuBets = new Dictionary<Account, long[]>();

        // The connections at the table, in the order they joined.
        private readonly List<Connection> taiXiuTable = new List<Connection>();

        // Newest first.
        private readonly List<BSFHistory> taiXiuResults = new List<BSFHistory>();
        private readonly Dictionary<Account, List<BSFHistoryByUser>> taiXiuHistories = new Dictionary<Account, List<BSFHistoryByUser>>();

        /// <summary>
        /// Run once a frame by Update: starts, shakes, settles and restarts the rounds on the clock.
        /// </summary>
        private void UpdateBSF()
        {
            if (taiXiuStateEnd < 0)
            {
                StartTaiXiuRound(Time.time);
            }
            // A closed connection or one whose player logged out leaves the table.
            if (taiXiuTable.RemoveAll(c => c.Account == null || !connections.Contains(c)) > 0)
            {
                PushTaiXiuPlayers(null);
            }
            while (Time.time >= taiXiuStateEnd)
            {
                if (taiXiuState == TaiXiuBetting)
                {
                    taiXiuState = TaiXiuShaking;
                    taiXiuStateEnd += TaiXiuShakeTime;
                }
                else if (taiXiuState == TaiXiuShaking)
                {
                    SettleTaiXiuRound();
                }
                else
                {
                    StartTaiXiuRound(taiXiuStateEnd);
                }
            }
        }

        /// <summary>
        /// Whole seconds, rounded down, so the game's countdown ends before the phase does.
        /// </summary>
        private long TaiXiuRemainTime()
        {
            return Math.Max(0, (long)Math.Floor(taiXiuStateEnd - Time.time));
        }

        private void StartTaiXiuRound(float start)
        {
            taiXiuSession++;
            taiXiuState = TaiXiuBetting;
            taiXiuStateEnd = start + TaiXiuBetTime;
            taiXiuBets.Clear();
            Array.Clear(taiXiuDoorTotals, 0, TaiXiuDoors);
            PushTable("BSF3", new BSF3_Push { GameSession = taiXiuSession, RemainTime = TaiXiuRemainTime() });
        }

        /// <summary>
        /// What the door pays per unit staked for these dice; 0 when it loses. A single pays once
        /// per die showing its face; small and big lose on a triple.
        /// </summary>
        private static long TaiXiuOdds(int door, byte[] dices)
        {
            int sum = dices[0] + dices[1] + dices[2];
            bool triple = dices[0] == dices[1] && dices[1] == dices[2];
            if (door < 6)
            {
                return Array.FindAll(dices, dice => dice == door + 1).Length;
            }
            if (door < 20)
            {
                return sum == door - 2 ? TaiXiuTotalOdds[sum] : 0;
            }
            switch (door)
            {
                case TaiXiuSmall:
                    return !triple && sum <= 10 ? 1 : 0;
                case TaiXiuAnyTriple:
                    return triple ? 24 : 0;
                case TaiXiuBig:
                    return !triple && sum >= 11 ? 1 : 0;
                default:
                    return triple && dices[0] == door - 22 ? 150 : 0;
            }
        }

        /// <summary>
        /// Rolls the dice, pays every bettor, keeps the result and their rounds, and sends the
        /// result to the table.
        /// </summary>
        private void SettleTaiXiuRound()
        {
            for (int i = 0; i < taiXiuDices.Length; i++)
            {
                taiXiuDices[i] = (byte)Random.Next(1, 7);
            }
            long[] odds = new long[TaiXiuDoors];
            List<byte> winSlots = new List<byte>();
            for (int door = 0; door < TaiXiuDoors; door++)
            {
                odds[door] = TaiXiuOdds(door, taiXiuDices);
                if (odds[door] > 0)
                {
                    // A single hit twice or three times is named as a double (29-34) or a triple (35-40).
                    winSlots.Add((byte)(door < 6 && odds[door] > 1 ? door + 17 + 6 * odds[door] : door));
                }
            }
            KeepNewest(taiXiuResults, new BSFHistory { GameSession = taiXiuSession, WinSlots = winSlots.ToArray(), Dices = (byte[])taiXiuDices.Clone() }, TaiXiuResultCount);

            List<PlayerWinLose> players = new List<PlayerWinLose>();
            List<PayCash> pays = new List<PayCash>();
            foreach (KeyValuePair<Account, long[]> entry in taiXiuBets)
            {
                Account account = entry.Key;
                long staked = 0;
                long winCash = 0;
                List<string> doorBets = new List<string>();
                for (int door = 0; door < TaiXiuDoors; door++)
                {
                    long bet = entry.Value[door];
                    if (bet == 0)
                    {
                        continue;
                    }
                    staked += bet;
                    doorBets.Add(door + "-" + bet);
                    if (odds[door] > 0)
                    {
                        winCash += bet * (odds[door] + 1);
                        pays.Add(new PayCash { Username = account.Username, Slot = (byte)door, Cash = bet * odds[door] });
                    }
                }
                account.Cash += winCash;
                players.Add(new PlayerWinLose { Username = account.Username, WinCash = winCash, CurrentCash = account.Cash });

                Record(taiXiuHistories, account, new BSFHistoryByUser
                {
                    GameSession = taiXiuSession,
                    TotalMoney = winCash - staked,
                    DoorBets = doorBets.ToArray(),
                    Dices = (byte[])taiXiuDices.Clone()
                }, TaiXiuHistoryCount);
            }

            BSF4_Push push = new BSF4_Push
            {
                GameSession = taiXiuSession,
                Dices = (byte[])taiXiuDices.Clone(),
                WinSlots = winSlots.ToArray(),
                Players = players.ToArray(),
                Pays = pays.ToArray()
            };
            PushTable("BSF4", push);
            taiXiuState = TaiXiuResult;
            taiXiuStateEnd += TaiXiuResultTime;
        }

        /// <summary>
        /// Sends the players at the table to everyone there but the one given.
        /// </summary>
        private void PushTaiXiuPlayers(Connection except)
        {
            BSF5_Push push = new BSF5_Push
            {
                Usernames = taiXiuTable.ConvertAll(c => c.Account.Username).ToArray(),
                Cashes = taiXiuTable.ConvertAll(c => c.Account.Cash).ToArray(),
                Avatars = taiXiuTable.ConvertAll(c => c.Account.Avatar).ToArray()
            };
            PushTable("BSF5", push, except);
        }

        /// <summary>
        /// Sends a push to everyone at the table but the one given.
        /// </summary>
        private void PushTable(string coderun, ProtocolObject push, Connection except = null)
        {
            foreach (Connection connection in taiXiuTable)
            {
                if (connection != except)
                {
                    connection.Push(coderun, push);
                }
            }
        }

        /// <summary>
        /// Seats the player and answers with the table: the round, its phase and seconds left,
        /// the dice once rolled, the doors' totals, the player's own bets and the players.
        /// </summary>
        private BSF0_Response BSF0(Connection connection, BSF0_Request request)
        {
            Account account = connection.Account;
            if (taiXiuStateEnd < 0)
            {
                StartTaiXiuRound(Time.time);
            }
            if (!taiXiuTable.Contains(connection))
            {
                taiXiuTable.Add(connection);
                PushTaiXiuPlayers(connection);
            }
            long[] bets;
            if (!taiXiuBets.TryGetValue(account, out bets))
            {
                bets = new long[TaiXiuDoors];
            }
            return new BSF0_Response
            {
                GameSession = taiXiuSession,
                GameState = taiXiuState,
                RemainTime = TaiXiuRemainTime(),
                Dices = taiXiuState == TaiXiuResult ? (byte[])taiXiuDices.Clone() : new byte[0],
                DoorTotals = (long[])taiXiuDoorTotals.Clone(),
                MyBets = (long[])bets.Clone(),
                Usernames = taiXiuTable.ConvertAll(c => c.Account.Username).ToArray(),
                Cashes = taiXiuTable.ConvertAll(c => c.Account.Cash).ToArray(),
                Avatars = taiXiuTable.ConvertAll(c => c.Account.Avatar).ToArray(),
                CurrentCash = account.Cash
            };
        }

        /// <summary>
        /// A bet on a door while the round takes bets, taken from the player's cash; the others
        /// at the table see it.
        /// </summary>
        private BSF1_Response BSF1(Connection connection, BSF1_Request request)
        {
            Account account = connection.Account;
            if (!taiXiuTable.Contains(connection))
            {
                return Error<BSF1_Response>("Bạn chưa vào bàn.");
            }
            if (taiXiuState != TaiXiuBetting || Time.time >= taiXiuStateEnd)
            {
                return Error<BSF1_Response>("Đã hết thời gian đặt cược, vui lòng chờ phiên sau.");
            }
            if (request.Slot >= TaiXiuDoors)
            {
                return Error<BSF1_Response>("Cửa cược không hợp lệ.");
            }
            if (request.CashBet <= 0)
            {
                return Error<BSF1_Response>("Mức cược không hợp lệ.");
            }
            if (request.CashBet > account.Cash)
            {
                return Error<BSF1_Response>("Số dư không đủ, vui lòng nạp thêm.");
            }
            long[] bets;
            if (!taiXiuBets.TryGetValue(account, out bets))
            {
                bets = new long[TaiXiuDoors];
                taiXiuBets[account] = bets;
            }
            account.Cash -= request.CashBet;
            bets[request.Slot] += request.CashBet;
            taiXiuDoorTotals[request.Slot] += request.CashBet;
            BSF2_Push push = new BSF2_Push
            {
                Username = account.Username,
                Slot = request.Slot,
                CashBet = request.CashBet,
                DoorTotal = taiXiuDoorTotals[request.Slot],
                CurrentCash = account.Cash
            };
            PushTable("BSF2", push, connection);
            return new BSF1_Response
            {
                Slot = request.Slot,
                CashBet = request.CashBet,
                DoorTotal = taiXiuDoorTotals[request.Slot],
                CurrentCash = account.Cash
            };
        }

        /// <summary>
        /// Leaves the table; the bets of the round stay and are paid.
        /// </summary>
        private BSF6_Response BSF6(Connection connection, BSF6_Request request)
        {
            if (taiXiuTable.Remove(connection))
            {
                PushTaiXiuPlayers(null);
            }
            return new BSF6_Response();
        }

        /// <summary>
        /// The last results, newest first.
        /// </summary>
        private BSF7_Response BSF7(Connection connection, BSF7_Request request)
        {
            return new BSF7_Response { Histories = taiXiuResults.GetRange(0, Math.Min(TaiXiuResultsSent, taiXiuResults.Count)).ToArray() };
        }

        /// <summary>
        /// The player's own rounds, newest first.
        /// </summary>
        private BSF8_Response BSF8(Connection connection, BSF8_Request request)
        {
            return new BSF8_Response { Histories = Records(taiXiuHistories, connection.Account) };
        }

        /// <summary>
        /// A chat message to everyone at the table, the sender included.
        /// </summary>
        private BSF9_Response BSF9(Connection connection, BSF9_Request request)
        {
            if (!taiXiuTable.Contains(connection))
            {
                return Error<BSF9_Response>("Bạn chưa vào bàn.");
            }
            string message = (request.Message ?? string.Empty).Trim();
            if (message.Length == 0 || message.Length > TaiXiuChatLength)
            {
                return Error<BSF9_Response>("Tin nhắn không hợp lệ.");
            }
            BSF9_Push push = new BSF9_Push { Username = connection.Account.Username, Message = message };
            PushTable("BSF9", push);
            return new BSF9_Response();
        }
    }
}
