// Stand-in for the game server: Cao Thap (higher or lower). A round deals at random from its own
// deck; a right guess raises the prize by the odds of the current card, a wrong one (a card of the
// same rank too) loses it, "take" pays it out, a third ace won pays the CAO_THAP jackpot on top,
// and a round left alone past its time is paid out and pushed (HOL5). Wins above the stake go on
// the honour board; the jackpots and the board are Server.cs's.
using System;
using System.Collections.Generic;
using GameProtocol.HOL;
using GameProtocol.MPK;
using UnityEngine;

namespace GameServer
{
    public partial class Server
    {
        private const string HiLoGameId = "CAO_THAP";

        // Seconds a player has for each card.
        private const int HiLoCardTime = 120;

        private class HiLoRound
        {
            public long Session;
            public long Blind;
            public long Prize;
            public byte Aces;
            public float Deadline;
            public readonly List<byte> Deck = new List<byte>();
            public readonly List<byte> Cards = new List<byte>();

            public byte Card
            {
                get { return Cards[Cards.Count - 1]; }
            }
        }

        private readonly Dictionary<Account, HiLoRound> hiLoRounds = new Dictionary<Account, HiLoRound>();
        private readonly Dictionary<Account, List<PokerHistory>> hiLoHistories = new Dictionary<Account, List<PokerHistory>>();
        private long hiLoSession;

        /// <summary>
        /// The player's running round, or CurrentCard 0 when there is none.
        /// </summary>
        private HOL0_Response HOL0(Connection connection, HOL0_Request request)
        {
            HiLoRound round;
            if (!hiLoRounds.TryGetValue(connection.Account, out round))
            {
                return new HOL0_Response { CardHistories = new byte[0] };
            }
            return new HOL0_Response
            {
                Blind = round.Blind,
                CurrentCard = round.Card,
                CardHistories = round.Cards.ToArray(),
                CurrentBlind = round.Prize,
                HighCash = HiLoPrize(round, true),
                LowCash = HiLoPrize(round, false),
                RemainTime = HiLoRemainTime(round),
                JackpotCards = round.Aces
            };
        }

        /// <summary>
        /// Starts a round: takes the stake (a share of it goes to the jackpot) and deals the first
        /// card from a full deck.
        /// </summary>
        private HOL1_Response HOL1(Connection connection, HOL1_Request request)
        {
            Account account = connection.Account;
            if (hiLoRounds.ContainsKey(account))
            {
                return Error<HOL1_Response>("Bạn đang có một ván chưa kết thúc.");
            }
            if (!IsBlindOf(HiLoGameId, request.Blind))
            {
                return Error<HOL1_Response>("Mức cược không hợp lệ, vui lòng thử lại.");
            }
            if (account.Cash < request.Blind)
            {
                return Error<HOL1_Response>("Số dư không đủ, vui lòng nạp thêm.");
            }
            account.Cash -= request.Blind;
            AddToJackpot(HiLoGameId, request.Blind, request.Blind / JackpotShare);

            HiLoRound round = new HiLoRound { Session = ++hiLoSession, Blind = request.Blind, Prize = request.Blind };
            round.Deck.AddRange(NewDeck());
            if (HiLoDraw(round) / 10 == 14)
            {
                round.Aces++;
            }
            round.Deadline = Time.time + HiLoCardTime;
            hiLoRounds[account] = round;

            return new HOL1_Response
            {
                CurrentCash = account.Cash,
                CurrentCard = round.Card,
                CardHistories = round.Cards.ToArray(),
                JackpotCards = round.Aces,
                CurrentBlind = round.Prize,
                HighCash = HiLoPrize(round, true),
                LowCash = HiLoPrize(round, false),
                RemainTime = HiLoRemainTime(round)
            };
        }

        /// <summary>
        /// Choice 2 guesses higher and 1 lower than the current card; 0 takes the prize, once at
        /// least one guess has been won. A finished round answers with IsContinue false and
        /// CurrentBlind the amount paid (0 for a lost guess); a take answers with CurrentCard 0.
        /// </summary>
        private HOL2_Response HOL2(Connection connection, HOL2_Request request)
        {
            Account account = connection.Account;
            HiLoRound round;
            if (!hiLoRounds.TryGetValue(account, out round))
            {
                return Error<HOL2_Response>("Bạn không có ván nào đang chơi.");
            }
            if (request.Choice == 0)
            {
                if (round.Cards.Count < 2)
                {
                    return Error<HOL2_Response>("Bạn cần đoán đúng ít nhất một lá để ăn non.");
                }
                long won = HiLoEnd(account, round, round.Prize);
                return new HOL2_Response
                {
                    CurrentCash = account.Cash,
                    CurrentCard = 0,
                    CardHistories = round.Cards.ToArray(),
                    JackpotCards = round.Aces,
                    CurrentBlind = won
                };
            }

            bool higher = request.Choice == 2;
            int rank = round.Card / 10;
            if ((!higher && request.Choice != 1) || (higher ? rank == 14 : rank == 2))
            {
                return Error<HOL2_Response>("Lựa chọn không hợp lệ.");
            }
            long prize = HiLoPrize(round, higher);
            int next = HiLoDraw(round) / 10;

            HOL2_Response response = new HOL2_Response { CurrentCard = round.Card };
            if (higher ? next <= rank : next >= rank)
            {
                response.CurrentBlind = HiLoEnd(account, round, 0);
            }
            else
            {
                round.Prize = prize;
                if (next == 14)
                {
                    round.Aces++;
                }
                if (round.Aces >= 3)
                {
                    response.CurrentBlind = HiLoEnd(account, round, prize + TakeJackpot(HiLoGameId, round.Blind));
                }
                else
                {
                    round.Deadline = Time.time + HiLoCardTime;
                    response.IsContinue = true;
                    response.CurrentBlind = prize;
                    response.HighCash = HiLoPrize(round, true);
                    response.LowCash = HiLoPrize(round, false);
                    response.RemainTime = HiLoRemainTime(round);
                }
            }
            response.CurrentCash = account.Cash;
            response.CardHistories = round.Cards.ToArray();
            response.JackpotCards = round.Aces;
            return response;
        }

        /// <summary>
        /// The player's finished rounds, newest first.
        /// </summary>
        private HOL3_Response HOL3(Connection connection, HOL3_Request request)
        {
            return new HOL3_Response { Histories = Records(hiLoHistories, connection.Account) };
        }

        /// <summary>
        /// Run once a frame by Update: a round whose time is up is paid its prize, and the player
        /// is told by push.
        /// </summary>
        private void UpdateHOL()
        {
            foreach (KeyValuePair<Account, HiLoRound> entry in new List<KeyValuePair<Account, HiLoRound>>(hiLoRounds))
            {
                if (Time.time >= entry.Value.Deadline)
                {
                    long win = HiLoEnd(entry.Key, entry.Value, entry.Value.Prize);
                    Push(entry.Key, "HOL5", new HOL5_Push { CurrentCash = entry.Key.Cash, CurrentBlind = win });
                }
            }
        }

        /// <summary>
        /// Deals a random card of the round's deck and returns it.
        /// </summary>
        private byte HiLoDraw(HiLoRound round)
        {
            int index = Random.Next(round.Deck.Count);
            byte card = round.Deck[index];
            round.Deck.RemoveAt(index);
            round.Cards.Add(card);
            return card;
        }

        /// <summary>
        /// The prize after a right guess of higher (or lower) than the current card: the fair odds
        /// of the cards left in the deck, less a 2% share of the gain; 0 when no card can win.
        /// </summary>
        private static long HiLoPrize(HiLoRound round, bool higher)
        {
            int rank = round.Card / 10;
            int wins = 0;
            foreach (byte card in round.Deck)
            {
                if (higher ? card / 10 > rank : card / 10 < rank)
                {
                    wins++;
                }
            }
            if (wins == 0)
            {
                return 0;
            }
            return round.Prize + round.Prize * (round.Deck.Count - wins) * 98 / (100 * wins);
        }

        /// <summary>
        /// Whole seconds left, rounded: the float clock would make a fresh 120 s read as 121.
        /// </summary>
        private static int HiLoRemainTime(HiLoRound round)
        {
            return Math.Max(0, (int)Math.Round(round.Deadline - Time.time));
        }

        /// <summary>
        /// Ends the round: pays the win, writes the round to the player's history (and a win above
        /// the stake to the honour board) and returns the win.
        /// </summary>
        private long HiLoEnd(Account account, HiLoRound round, long win)
        {
            hiLoRounds.Remove(account);
            account.Cash += win;
            if (win > round.Blind)
            {
                AddTopGame(HiLoGameId, account, round.Blind, win, round.Aces >= 3 ? "Nổ hũ" : "Ăn non");
            }
            // The history keeps every round.
            Record(hiLoHistories, account, new PokerHistory
            {
                GameSession = round.Session,
                CreateTime = HistoryTime(),
                Blind = round.Blind,
                WinCash = win,
                Cards = round.Cards.ToArray()
            }, int.MaxValue);
            return win;
        }
    }
}
