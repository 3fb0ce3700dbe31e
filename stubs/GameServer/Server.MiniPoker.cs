// Stand-in for the game server: MiniPoker (a hand of five cards from a shuffled deck, ranked and
// paid by the stake), the player's last hands, the jackpots of the games by game id and stake,
// and each game's honour board of its biggest wins.
using System;
using System.Collections.Generic;
using System.Linq;
using GameProtocol.ATH;
using GameProtocol.MPK;
using GameProtocol.SLT;

namespace GameServer
{
    public partial class Server
    {
        public const string MiniPokerGameId = "MINI_POKER";

        // A jackpot starts at this many stakes, and each stake adds this part of itself (1/100).
        private const long JackpotSeedStakes = 5000;
        private const long JackpotShare = 100;

        private const int PokerHistoryLength = 20;
        private const int TopGameLength = 20;

        // Stakes paid back by rank (HIGHT_CARD .. LOW_ROYAL_FLUSH); HIGHT_ROYAL_FLUSH takes the jackpot.
        private static readonly long[] PokerPays = { 0, 1, 3, 5, 10, 15, 25, 100, 500, 1000 };

        private static readonly string[] PokerRankNames =
        {
            "Mậu thầu", "Đôi", "Thú", "Sám cô", "Sảnh", "Thùng", "Cù lũ", "Tứ quý",
            "Thùng phá sảnh", "Thùng phá sảnh nhỏ", "Nổ hũ"
        };

        private const byte RankJackpot = 10;

        private readonly Dictionary<string, long> jackpots = new Dictionary<string, long>();
        private readonly Dictionary<string, List<TopGame>> topGames = new Dictionary<string, List<TopGame>>();
        private readonly Dictionary<Account, List<PokerHistory>> pokerHistories = new Dictionary<Account, List<PokerHistory>>();
        private long pokerSession;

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
            tops.Add(new TopGame
            {
                CreateTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"),
                Nickname = string.IsNullOrEmpty(account.Nickname) ? account.Username : account.Nickname,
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
                Broadcast(string.Format("{0} thắng {1} ở {2}", tops.Find(top => top.WinCash == winCash).Nickname, Utilites.MoneyHelper.FormatAbsoluteWithoutUnit(winCash), gameId));
            }
        }

        private bool IsBlindOf(string gameId, long blind)
        {
            GameConfig game = Settings.Games.Find(g => g.GameId == gameId);
            return game != null && Array.IndexOf(game.Blinds, blind) >= 0;
        }

        private SLT0_Response SLT0(Connection connection, SLT0_Request request)
        {
            if (!IsBlindOf(request.GameId, request.Blind))
            {
                return Error<SLT0_Response>("Mức cược không hợp lệ, vui lòng thử lại.");
            }
            return new SLT0_Response { Jackpot = Jackpot(request.GameId, request.Blind), IconEvent = string.Empty };
        }

        private SLT4_Response SLT4(Connection connection, SLT4_Request request)
        {
            List<TopGame> tops;
            topGames.TryGetValue(request.GameId ?? string.Empty, out tops);
            return new SLT4_Response { Tops = tops == null ? new TopGame[0] : tops.ToArray() };
        }

        private MPK2_Response MPK2(Connection connection, MPK2_Request request)
        {
            Account account = connection.Account;
            if (account == null)
            {
                return Error<MPK2_Response>("Bạn chưa đăng nhập.");
            }
            long blind = request.Blind;
            if (!IsBlindOf(MiniPokerGameId, blind))
            {
                return Error<MPK2_Response>("Mức cược không hợp lệ, vui lòng thử lại.");
            }
            if (account.Cash < blind)
            {
                return Error<MPK2_Response>("Số dư không đủ, vui lòng nạp thêm.");
            }
            account.Cash -= blind;
            AddToJackpot(MiniPokerGameId, blind, blind / JackpotShare);

            byte[] cards = DealPokerHand();
            byte rank = RankPokerHand(cards);
            long winCash = rank == RankJackpot ? TakeJackpot(MiniPokerGameId, blind) : blind * PokerPays[rank];
            account.Cash += winCash;
            if (winCash > 0)
            {
                AddTopGame(MiniPokerGameId, account, blind, winCash, PokerRankNames[rank]);
            }

            Record(pokerHistories, account, new PokerHistory
            {
                GameSession = ++pokerSession,
                CreateTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"),
                Blind = blind,
                WinCash = winCash,
                Cards = cards
            }, PokerHistoryLength);

            return new MPK2_Response { CurrentCash = account.Cash, Cards = cards, Rank = rank, WinCash = winCash };
        }

        private MPK3_Response MPK3(Connection connection, MPK3_Request request)
        {
            if (connection.Account == null)
            {
                return Error<MPK3_Response>("Bạn chưa đăng nhập.");
            }
            List<PokerHistory> histories;
            pokerHistories.TryGetValue(connection.Account, out histories);
            return new MPK3_Response { Histories = histories == null ? new PokerHistory[0] : histories.ToArray() };
        }

        /// <summary>
        /// Five cards off the top of a shuffled deck. A card is its rank (2 .. 14, the ace 14)
        /// followed by its suit digit (0 hearts, 1 diamonds, 2 clubs, 3 spades), as the client
        /// maps card codes to its sprites: 142 is the ace of clubs.
        /// </summary>
        private byte[] DealPokerHand()
        {
            List<byte> deck = new List<byte>();
            for (int number = 2; number <= 14; number++)
            {
                for (int suit = 0; suit < 4; suit++)
                {
                    deck.Add((byte)(number * 10 + suit));
                }
            }
            for (int i = deck.Count - 1; i > 0; i--)
            {
                int j = Random.Next(i + 1);
                byte card = deck[i];
                deck[i] = deck[j];
                deck[j] = card;
            }
            return deck.GetRange(0, 5).ToArray();
        }

        /// <summary>
        /// The hand's rank as the client numbers it: 0 high card, 1 pair, 2 two pairs, 3 three of a
        /// kind, 4 straight, 5 flush, 6 full house, 7 four of a kind, 8 straight flush, 9 the
        /// straight flush from the ace low (A-2-3-4-5), 10 the royal flush (10-J-Q-K-A), the jackpot.
        /// </summary>
        private static byte RankPokerHand(byte[] cards)
        {
            int[] numbers = cards.Select(card => card / 10).OrderBy(number => number).ToArray();
            bool flush = cards.All(card => card % 10 == cards[0] % 10);
            bool distinct = numbers.Distinct().Count() == 5;
            bool wheel = distinct && numbers.SequenceEqual(new[] { 2, 3, 4, 5, 14 });
            bool straight = distinct && (numbers[4] - numbers[0] == 4 || wheel);
            int[] groups = numbers.GroupBy(number => number).Select(group => group.Count()).OrderByDescending(count => count).ToArray();

            if (straight && flush)
            {
                return (byte)(numbers[0] == 10 ? 10 : wheel ? 9 : 8);
            }
            if (groups[0] == 4)
            {
                return 7;
            }
            if (groups[0] == 3 && groups[1] == 2)
            {
                return 6;
            }
            if (flush)
            {
                return 5;
            }
            if (straight)
            {
                return 4;
            }
            if (groups[0] == 3)
            {
                return 3;
            }
            if (groups[0] == 2 && groups[1] == 2)
            {
                return 2;
            }
            return (byte)(groups[0] == 2 ? 1 : 0);
        }
    }
}
