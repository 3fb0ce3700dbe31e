// Stand-in for the game server: the Pokemon slot (SLOT5). A spin takes the bet on each chosen
// line (a share goes to the jackpot), draws the reels with the server's own random numbers by the
// game's rules (PokemonSpinDemo), pays the winning lines, the bonus balls and the jackpot, keeps the
// free spins it awards, puts the win on the honour board and writes the spin to the history.
using System;
using System.Collections.Generic;
using BrareVo.Pokemon;
using GameProtocol.SLF;

namespace GameServer
{
    public partial class Server
    {
        private const string PokemonGameId = "SLOT5";

        // At most this many spins are kept in a player's history.
        private const int PokemonHistorySize = 50;

        // The honour board's description of a win, by BigType.
        private static readonly string[] PokemonWinNames = { "Thắng", "Thắng lớn", "Siêu thắng", "Nổ hũ" };

        private class PokemonPlayer
        {
            public int FreeSpins;
            public int FreeBlind;
            public byte[] FreeLines;
            public readonly List<Slot5History> Histories = new List<Slot5History>();
        }

        private readonly Dictionary<Account, PokemonPlayer> pokemonPlayers = new Dictionary<Account, PokemonPlayer>();
        private long pokemonSession;

        /// <summary>
        /// A spin on the chosen lines. While free spins are left, the spin is free and plays the
        /// bet and lines that won them.
        /// </summary>
        private SLF2_Response SLF2(Connection connection, SLF2_Request request)
        {
            Account account = connection.Account;
            if (!IsBlindOf(PokemonGameId, request.Blind))
            {
                return Error<SLF2_Response>("Mức cược không hợp lệ, vui lòng thử lại.");
            }
            if (request.Lines == null || request.Lines.Length == 0 || new HashSet<byte>(request.Lines).Count != request.Lines.Length
                || Array.Exists(request.Lines, line => !PokemonSpinDemo.LINES.ContainsKey(line)))
            {
                return Error<SLF2_Response>("Dòng cược không hợp lệ, vui lòng chọn lại.");
            }
            PokemonPlayer player;
            if (!pokemonPlayers.TryGetValue(account, out player))
            {
                player = new PokemonPlayer();
                pokemonPlayers[account] = player;
            }

            int blind = request.Blind;
            byte[] lines = request.Lines;
            long stake = 0;
            if (player.FreeSpins > 0)
            {
                player.FreeSpins--;
                blind = player.FreeBlind;
                lines = player.FreeLines;
            }
            else
            {
                stake = (long)blind * lines.Length;
                if (account.Cash < stake)
                {
                    return Error<SLF2_Response>("Số dư không đủ, vui lòng nạp thêm.");
                }
                account.Cash -= stake;
                AddToJackpot(PokemonGameId, blind, stake / JackpotShare);
            }

            SLF2_Response response = PokemonSpinDemo.GetInstance().GetResult(Random, blind, lines, () => TakeJackpot(PokemonGameId, blind));
            if (response.FreeSpin > 0)
            {
                player.FreeSpins += response.FreeSpin;
                player.FreeBlind = blind;
                player.FreeLines = lines;
            }
            account.Cash += response.WinCash;
            response.CurrentCash = account.Cash;
            if (response.WinCash > 0)
            {
                AddTopGame(PokemonGameId, account, blind, response.WinCash, PokemonWinNames[response.BigType]);
            }

            KeepNewest(player.Histories, new Slot5History
            {
                GameSession = ++pokemonSession,
                CreateTime = HistoryTime(),
                Blind = blind,
                TotalBet = stake,
                WinCash = response.WinCash,
                MainSlots = response.MainSlots,
                WinLines = response.WinLines
            }, PokemonHistorySize);
            return response;
        }

        /// <summary>
        /// The player's spins, newest first; a free spin shows a total stake of 0.
        /// </summary>
        private SLF3_Response SLF3(Connection connection, SLF3_Request request)
        {
            PokemonPlayer player;
            pokemonPlayers.TryGetValue(connection.Account, out player);
            return new SLF3_Response { Histories = player == null ? new Slot5History[0] : player.Histories.ToArray() };
        }
    }
}
