// Stand-in for the game server: the AngryBird slot ("SLOT3"). A spin draws the three 3x3 reels
// and the two 2x3 multiplier reels, pays the 27 lines of SlotData.Lines at the stake, grades the
// win (normal, big, mega, jackpot), takes the stake and keeps the player's last spins.
using System;
using System.Collections.Generic;
using GameProtocol.SLT;
using View.GamePlay.Slot;

namespace GameServer
{
    public partial class Server
    {
        public const string Slot3GameId = "SLOT3";

        private const int Slot3HistoryLength = 20;

        // Reel symbols 1 .. 6 by weight: 1 is the jackpot bird, 2, 3 and 4 pay, 5 is blank and
        // 6 is wild (it stands for 2, 3 or 4; three wilds pay as 2).
        private static readonly int[] Slot3SymbolWeights = { 0, 1, 8, 15, 22, 50, 4 };

        // Hundredths of the stake that three of a symbol pay on a line.
        private static readonly Dictionary<byte, long> Slot3Pays = new Dictionary<byte, long> { { 2, 100 }, { 3, 35 }, { 4, 10 } };

        private const byte Slot3Wild = 6;
        private const byte Slot3JackpotSymbol = 1;

        // The 2x3 reels: a blank or x3, x5, x10 by weight. The middle row multiplies every line.
        private static readonly byte[] Slot3Multipliers = { 0, 3, 5, 10 };
        private static readonly int[] Slot3MultiplierWeights = { 70, 15, 10, 5 };

        // A win of this many stakes is big, or mega.
        private const long Slot3BigWinStakes = 10;
        private const long Slot3MegaWinStakes = 50;

        private static readonly string[] Slot3WinNames = { "Thắng", "Thắng lớn", "Siêu thắng", "Nổ hũ" };

        private readonly Dictionary<Account, List<Slot3History>> slot3Histories = new Dictionary<Account, List<Slot3History>>();
        private long slot3Session;

        private SLT1_Response SLT1(Connection connection, SLT1_Request request)
        {
            Account account = connection.Account;
            long blind = request.Blind;
            if (!IsBlindOf(Slot3GameId, blind))
            {
                return Error<SLT1_Response>("Mức cược không hợp lệ, vui lòng thử lại.");
            }
            if (account.Cash < blind)
            {
                return Error<SLT1_Response>("Số tiền không đủ để chơi. Vui lòng nạp thêm tiền!");
            }
            account.Cash -= blind;
            AddToJackpot(Slot3GameId, blind, blind / JackpotShare);

            byte[][] result3x3 = new byte[3][];
            for (int i = 0; i < 3; i++)
            {
                result3x3[i] = new byte[] { DrawSlot3Symbol(), DrawSlot3Symbol(), DrawSlot3Symbol() };
            }
            byte[][] result2x3 = new byte[2][];
            for (int i = 0; i < 2; i++)
            {
                result2x3[i] = new byte[] { DrawSlot3Multiplier(), DrawSlot3Multiplier(), DrawSlot3Multiplier() };
            }
            long multiplier = Math.Max(1, (long)result2x3[0][1]) * Math.Max(1, (long)result2x3[1][1]);

            List<WinLine> winLines = new List<WinLine>();
            bool jackpot = false;
            long totalWin = 0;
            foreach (KeyValuePair<byte, byte[]> line in SlotData.Lines)
            {
                byte[] symbols = new byte[3];
                for (int reel = 0; reel < 3; reel++)
                {
                    symbols[reel] = result3x3[reel][line.Value[reel]];
                }
                long winCash = 0;
                if (symbols[0] == Slot3JackpotSymbol && symbols[1] == Slot3JackpotSymbol && symbols[2] == Slot3JackpotSymbol)
                {
                    // One jackpot a spin, however many lines show it.
                    if (!jackpot)
                    {
                        jackpot = true;
                        winCash = TakeJackpot(Slot3GameId, blind);
                    }
                }
                else
                {
                    winCash = blind * Slot3LinePay(symbols) / 100 * multiplier;
                }
                if (winCash > 0)
                {
                    winLines.Add(new WinLine { Index = line.Key, WinCash = winCash });
                    totalWin += winCash;
                }
            }
            byte winType = (byte)(jackpot ? SlotData.WIN_TYPE.NOHU
                : totalWin >= blind * Slot3MegaWinStakes ? SlotData.WIN_TYPE.MEGAWIN
                : totalWin >= blind * Slot3BigWinStakes ? SlotData.WIN_TYPE.BIGWIN
                : SlotData.WIN_TYPE.NORMAL);
            account.Cash += totalWin;
            if (totalWin > 0)
            {
                AddTopGame(Slot3GameId, account, blind, totalWin, Slot3WinNames[winType]);
            }

            Record(slot3Histories, account, new Slot3History
            {
                Session = ++slot3Session,
                CreateTime = HistoryTime(),
                Blind = blind,
                WinCash = totalWin,
                WinType = winType
            }, Slot3HistoryLength);

            return new SLT1_Response
            {
                TotalWin = totalWin,
                Result3x3 = result3x3,
                WinLines = winLines.ToArray(),
                WinType = winType,
                Result2x3 = result2x3,
                Cash = account.Cash
            };
        }

        private SLT2_Response SLT2(Connection connection, SLT2_Request request)
        {
            return new SLT2_Response { Histories = Records(slot3Histories, connection.Account) };
        }

        /// <summary>
        /// What three symbols on a line pay, in hundredths of the stake: three of 2, 3 or 4, the
        /// wilds standing in.
        /// </summary>
        private static long Slot3LinePay(byte[] symbols)
        {
            byte paying = 0;
            foreach (byte symbol in symbols)
            {
                if (symbol == Slot3Wild)
                {
                    continue;
                }
                if (paying != 0 && paying != symbol)
                {
                    return 0;
                }
                paying = symbol;
            }
            if (paying == 0)
            {
                paying = 2;
            }
            long pay;
            return Slot3Pays.TryGetValue(paying, out pay) ? pay : 0;
        }

        private byte DrawSlot3Symbol()
        {
            return (byte)DrawWeighted(Slot3SymbolWeights);
        }

        private byte DrawSlot3Multiplier()
        {
            return Slot3Multipliers[DrawWeighted(Slot3MultiplierWeights)];
        }
    }
}
