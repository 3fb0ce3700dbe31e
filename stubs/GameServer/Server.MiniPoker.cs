// Stand-in for the game server: MiniPoker (a hand of five cards from a shuffled deck, ranked and
// paid by the stake), the player's last hands, the jackpots of the games by game id and stake,
// and each game's honour board of its biggest wins (both kept by Server.cs).
using System.Collections.Generic;
using System.Linq;
using GameProtocol.MPK;
using GameProtocol.SLT;

namespace GameServer
{
    public partial class Server
    {
        public const string MiniPokerGameId = "MINI_POKER";

        private const int PokerHistoryLength = 20;

        // Stakes paid back by rank (HIGHT_CARD .. LOW_ROYAL_FLUSH); HIGHT_ROYAL_FLUSH takes the jackpot.
        private static readonly long[] PokerPays = { 0, 1, 3, 5, 10, 15, 25, 100, 500, 1000 };

        private static readonly string[] PokerRankNames =
        {
            "Mậu thầu", "Đôi", "Thú", "Sám cô", "Sảnh", "Thùng", "Cù lũ", "Tứ quý",
            "Thùng phá sảnh", "Thùng phá sảnh nhỏ", "Nổ hũ"
        };

        private const byte RankJackpot = 10;

        private readonly Dictionary<Account, List<PokerHistory>> pokerHistories = new Dictionary<Account, List<PokerHistory>>();
        private long pokerSession;

        private SLT0_Response SLT0(Connection connection, SLT0_Request request)
        {
            if (!IsBlindOf(request.GameId, request.Blind))
            {
                return Error<SLT0_Response>("Mức cược không hợp lệ, vui lòng thử lại.");
            }
            return new SLT0_Response { Jackpot = Jackpot(request.GameId, request.Blind), IconEvent = Settings.JackpotEvent };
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
                CreateTime = HistoryTime(),
                Blind = blind,
                WinCash = winCash,
                Cards = cards
            }, PokerHistoryLength);

            return new MPK2_Response { CurrentCash = account.Cash, Cards = cards, Rank = rank, WinCash = winCash };
        }

        private MPK3_Response MPK3(Connection connection, MPK3_Request request)
        {
            return new MPK3_Response { Histories = Records(pokerHistories, connection.Account) };
        }

        /// <summary>
        /// Five cards off the top of a shuffled deck (cards as NewDeck codes them).
        /// </summary>
        private byte[] DealPokerHand()
        {
            List<byte> deck = NewDeck();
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
