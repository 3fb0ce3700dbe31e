using System;
using System.Collections.Generic;
using GameProtocol.SLF;

namespace BrareVo.Pokemon
{
    /// <summary>
    /// The slot's reel and payout rules, and the demo spin that plays them with no server and no
    /// cash. Symbol ids are 1-based: 1 the jackpot Pokemon, 2 to 5 the others, 6 free spins and
    /// 7 the bonus round. A selected line pays when three or more of one Pokemon run from the
    /// left reel; five jackpot Pokemon win the jackpot. Free-spin and bonus symbols count on any
    /// row: three reels or more showing them give free spins, or one bonus ball per reel.
    /// </summary>
    public class PokemonSpinDemo
    {
        public const byte ICON_JACKPOT = 1;
        public const byte ICON_FREE_SPIN = 6;
        public const byte ICON_BONUS = 7;

        /// <summary>
        /// The demo pays a jackpot of the bet times this.
        /// </summary>
        const long DEMO_JACKPOT = 5000;

        /// <summary>
        /// How often each symbol lands on a cell, by id - 1.
        /// </summary>
        static readonly int[] WEIGHTS = { 2, 4, 6, 8, 10, 1, 1 };

        /// <summary>
        /// What three, four and five in a row pay, times the bet, by id - 1.
        /// </summary>
        static readonly long[][] PAYS =
        {
            new long[] { 80, 300, 0 },
            new long[] { 30, 120, 600 },
            new long[] { 15, 45, 200 },
            new long[] { 8, 25, 100 },
            new long[] { 5, 12, 50 }
        };

        /// <summary>
        /// A bonus ball holds the total stake times one of these.
        /// </summary>
        static readonly long[] BONUS_PRIZES = { 1, 2, 3, 5 };

        /// <summary>
        /// The same paylines as PokemonScript.lines: one row (0 top to 2 bottom) per reel.
        /// </summary>
        public static readonly Dictionary<byte, byte[]> LINES = new Dictionary<byte, byte[]>
        {
            {1, new byte[]{1,1,1,1,1}},
            {2, new byte[5]},
            {3, new byte[]{2,2,2,2,2}},
            {4, new byte[]{1,1,0,1,1}},
            {5, new byte[]{1,1,2,1,1}},
            {6, new byte[]{0,0,1,0,0}},
            {7, new byte[]{2,2,1,2,2}},
            {8, new byte[]{0,2,0,2,0}},
            {9, new byte[]{2,0,2,0,2}},
            {10, new byte[]{1,0,2,0,1}},
            {11, new byte[]{2,1,0,1,2}},
            {12, new byte[]{0,1,2,1,0}},
            {13, new byte[]{1,2,1,0,1}},
            {14, new byte[]{1,0,1,2,1}},
            {15, new byte[]{2,1,1,1,2}},
            {16, new byte[]{0,1,1,1,0}},
            {17, new byte[]{1,2,2,2,1}},
            {18, new byte[]{1,0,0,0,1}},
            {19, new byte[]{2,2,1,0,0}},
            {20, new byte[]{0,0,1,2,2}}
        };

        static PokemonSpinDemo instance;

        readonly Random random = new Random();

        public static PokemonSpinDemo GetInstance()
        {
            if (instance == null)
            {
                instance = new PokemonSpinDemo();
            }
            return instance;
        }

        /// <summary>
        /// A demo spin: the balance stays as it is and a jackpot pays the bet × 5,000.
        /// </summary>
        public SLF2_Response GetResult(int bet, byte[] lines)
        {
            SLF2_Response response = GetResult(random, bet, lines, () => bet * DEMO_JACKPOT);
            response.CurrentCash = AppConfig.ClientConfig.UserInfo.CASH;
            return response;
        }

        /// <summary>
        /// Draws the 5×3 reels with the given random numbers and pays the lines. takeJackpot is
        /// asked for the jackpot only when a line wins it; a jackpot spin gives no free spins and
        /// no bonus. BigType is 1 from ten times the total stake won, 2 from thirty times.
        /// </summary>
        public SLF2_Response GetResult(Random random, int bet, byte[] lines, Func<long> takeJackpot)
        {
            byte[][] map = new byte[5][];
            for (int reel = 0; reel < map.Length; reel++)
            {
                map[reel] = new byte[3];
                for (int row = 0; row < 3; row++)
                {
                    map[reel][row] = Draw(random);
                }
            }

            long totalBet = (long)bet * lines.Length;
            SLF2_Response response = new SLF2_Response
            {
                MainSlots = map,
                Bonus = new long[0]
            };
            List<Slot5WinLine> winLines = new List<Slot5WinLine>();
            foreach (byte index in lines)
            {
                byte[] line = LINES[index];
                byte icon = map[0][line[0]];
                if (icon == ICON_FREE_SPIN || icon == ICON_BONUS)
                {
                    continue;
                }
                int count = 1;
                while (count < line.Length && map[count][line[count]] == icon)
                {
                    count++;
                }
                if (count < 3)
                {
                    continue;
                }
                long cash = bet * PAYS[icon - 1][count - 3];
                if (icon == ICON_JACKPOT && count == 5)
                {
                    // The jackpot is won once a spin, on the first line that shows it.
                    if (response.BigType == (byte)PokemonScript.EBigwin.JACKPOT)
                    {
                        continue;
                    }
                    response.BigType = (byte)PokemonScript.EBigwin.JACKPOT;
                    cash = takeJackpot();
                }
                winLines.Add(new Slot5WinLine { Index = index, WinCash = cash, Icon = icon });
                response.WinCash += cash;
            }
            response.WinLines = winLines.ToArray();

            if (response.BigType != (byte)PokemonScript.EBigwin.JACKPOT)
            {
                int freeSpinReels = CountReels(map, ICON_FREE_SPIN);
                if (freeSpinReels >= 3)
                {
                    response.FreeSpin = (freeSpinReels - 2) * 5;
                }
                int bonusReels = CountReels(map, ICON_BONUS);
                if (bonusReels >= 3)
                {
                    response.Bonus = new long[bonusReels];
                    for (int i = 0; i < bonusReels; i++)
                    {
                        response.Bonus[i] = totalBet * BONUS_PRIZES[random.Next(BONUS_PRIZES.Length)];
                        response.WinCash += response.Bonus[i];
                    }
                }

                if (response.WinCash >= totalBet * 30)
                {
                    response.BigType = (byte)PokemonScript.EBigwin.MEGA_WIN;
                }
                else if (response.WinCash >= totalBet * 10)
                {
                    response.BigType = (byte)PokemonScript.EBigwin.BIGWIN;
                }
            }
            return response;
        }

        static byte Draw(Random random)
        {
            int total = 0;
            foreach (int weight in WEIGHTS)
            {
                total += weight;
            }
            int value = random.Next(total);
            byte id = 1;
            while (value >= WEIGHTS[id - 1])
            {
                value -= WEIGHTS[id - 1];
                id++;
            }
            return id;
        }

        static int CountReels(byte[][] map, byte icon)
        {
            int count = 0;
            foreach (byte[] reel in map)
            {
                if (Array.IndexOf(reel, icon) >= 0)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
