// Stand-in for the game server: Tren Duoi (over/under dice, MBS). Rounds run on the server's
// clock: a betting countdown, then three dice (a sum of 11 or more is over), the bets on the
// winning side paid back double, the MBS0 push to every bettor with their result and cash, and a
// result phase until the next round. It keeps the last results and each player's own rounds, and
// puts each win on the game's honour board; the house covers every bet, so nothing is refunded.
using System;
using System.Collections.Generic;
using GameProtocol.MBS;
using UnityEngine;

namespace GameServer
{
    public partial class Server
    {
        private const string BigSmallGameId = "TREN_DUOI";
        private const byte BigSmallBetting = 0;
        private const byte BigSmallResult = 1;

        // Seconds of each phase.
        private const float BigSmallBetTime = 40f;
        private const float BigSmallResultTime = 15f;

        // Results kept for the game's row and its trend, and rounds kept per player.
        private const int BigSmallResultCount = 50;
        private const int BigSmallHistoryCount = 50;

        // Slots of MBS2: 1 over (Tài), 0 under (Xỉu).
        private const byte BigSmallUp = 1;
        private const byte BigSmallDown = 0;

        private long bigSmallSession;
        private byte bigSmallState;
        private float bigSmallStateEnd = -1f;
        private byte[] bigSmallDices = new byte[3];

        // The bets of this round per player, indexed by slot.
        private readonly Dictionary<Account, long[]> bigSmallBets = new Dictionary<Account, long[]>();

        // Newest first: 1 over, 0 under.
        private readonly List<byte> bigSmallResults = new List<byte>();
        private readonly Dictionary<Account, List<BigSmallHistory>> bigSmallHistories = new Dictionary<Account, List<BigSmallHistory>>();

        /// <summary>
        /// Run once a frame by Update: starts, settles and restarts the rounds on the clock.
        /// </summary>
        private void UpdateMBS()
        {
            if (bigSmallStateEnd < 0)
            {
                StartBigSmallRound(Time.time);
            }
            while (Time.time >= bigSmallStateEnd)
            {
                if (bigSmallState == BigSmallBetting)
                {
                    SettleBigSmallRound();
                }
                else
                {
                    StartBigSmallRound(bigSmallStateEnd);
                }
            }
        }

        private void StartBigSmallRound(float start)
        {
            bigSmallSession++;
            bigSmallState = BigSmallBetting;
            bigSmallStateEnd = start + BigSmallBetTime;
            // Not rolled yet.
            bigSmallDices = new byte[3];
            bigSmallBets.Clear();
        }

        private void SettleBigSmallRound()
        {
            int sum = 0;
            for (int i = 0; i < bigSmallDices.Length; i++)
            {
                bigSmallDices[i] = (byte)Random.Next(1, 7);
                sum += bigSmallDices[i];
            }
            byte win = sum >= 11 ? BigSmallUp : BigSmallDown;
            KeepNewest(bigSmallResults, win, BigSmallResultCount);

            foreach (KeyValuePair<Account, long[]> entry in bigSmallBets)
            {
                Account account = entry.Key;
                long winCash = entry.Value[win] * 2;
                account.Cash += winCash;

                Record(bigSmallHistories, account, new BigSmallHistory
                {
                    GameSession = bigSmallSession,
                    CreateTime = HistoryTime(),
                    TotalBigBet = entry.Value[BigSmallUp],
                    TotalSmallBet = entry.Value[BigSmallDown],
                    Dices = (byte[])bigSmallDices.Clone(),
                    WinCash = winCash
                }, BigSmallHistoryCount);

                if (winCash > 0)
                {
                    AddTopGame(BigSmallGameId, account, entry.Value[win], winCash, win == BigSmallUp ? "Tài" : "Xỉu");
                }
                Push(account, "MBS0", new MBS0_Push { WinCash = winCash, CurrentCash = account.Cash });
            }

            bigSmallState = BigSmallResult;
            bigSmallStateEnd += BigSmallResultTime;
        }

        private long BigSmallTotal(byte slot, bool count)
        {
            long total = 0;
            foreach (long[] bets in bigSmallBets.Values)
            {
                if (bets[slot] > 0)
                {
                    total += count ? 1 : bets[slot];
                }
            }
            return total;
        }

        /// <summary>
        /// The round state: session, phase and seconds left, the dice once rolled, the last
        /// results, the player's own bets and both sides' totals and player counts.
        /// </summary>
        private MBS1_Response MBS1(Connection connection, MBS1_Request request)
        {
            long[] bets;
            if (!bigSmallBets.TryGetValue(connection.Account, out bets))
            {
                bets = new long[2];
            }
            return new MBS1_Response
            {
                GameSession = bigSmallSession,
                GameState = bigSmallState,
                RemainTime = Math.Max(0, (long)Math.Ceiling(bigSmallStateEnd - Time.time)),
                Dices = (byte[])bigSmallDices.Clone(),
                Histories = bigSmallResults.ToArray(),
                BigBet = bets[BigSmallUp],
                SmallBet = bets[BigSmallDown],
                BigMoney = BigSmallTotal(BigSmallUp, false),
                SmallMoney = BigSmallTotal(BigSmallDown, false),
                BigCount = (int)BigSmallTotal(BigSmallUp, true),
                SmallCount = (int)BigSmallTotal(BigSmallDown, true)
            };
        }

        /// <summary>
        /// A bet on a side while the round takes bets, taken from the player's cash.
        /// </summary>
        private MBS2_Response MBS2(Connection connection, MBS2_Request request)
        {
            Account account = connection.Account;
            if (bigSmallState != BigSmallBetting || Time.time >= bigSmallStateEnd)
            {
                return Error<MBS2_Response>("Đã hết thời gian đặt cược, vui lòng chờ phiên sau.");
            }
            if (request.Slot != BigSmallUp && request.Slot != BigSmallDown)
            {
                return Error<MBS2_Response>("Cửa cược không hợp lệ.");
            }
            if (request.CashBet <= 0)
            {
                return Error<MBS2_Response>("Mức cược không hợp lệ.");
            }
            if (request.CashBet > account.Cash)
            {
                return Error<MBS2_Response>("Số dư không đủ, vui lòng nạp thêm.");
            }
            long[] bets;
            if (!bigSmallBets.TryGetValue(account, out bets))
            {
                bets = new long[2];
                bigSmallBets[account] = bets;
            }
            account.Cash -= request.CashBet;
            bets[request.Slot] += request.CashBet;
            return new MBS2_Response { CurrentCash = account.Cash };
        }

        /// <summary>
        /// The player's own rounds, newest first.
        /// </summary>
        private MBS3_Response MBS3(Connection connection, MBS3_Request request)
        {
            return new MBS3_Response { Histories = Records(bigSmallHistories, connection.Account) };
        }
    }
}
