/*
 * Drives the mini poker window through a simulated client and server, then checks what the screen,
 * the server's accounts and the client's stored cash show after clicks and elapsed time.
 * AtMiniPoker builds each run. It can swap the server's random source for a StackedDeck before
 * login, which fixes the cards of every spin, then logs in with the given cash and opens the game.
 * Stakes edits the server's MINI_POKER blinds, either through the GameRun settings hook at start
 * or directly on live settings later. HistoryRows counts recorded spins, which is how most tests
 * check how many spins the server actually took.
 */
using System;
using System.Linq;
using AppConfig;
using GameServer;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MiniPokerTests
{
    private const string Game = "ButtonMiniGameScript/minigameHolder/MiniPoker/inGame/";

    /// <summary>
    /// The server's shuffle with the given cards dealt on top: each card's swap moves it to its place.
    /// </summary>
    private sealed class StackedDeck : System.Random
    {
        /// <summary>
        /// Deck index of each given card, in the order given; a card's position in this array is
        /// the position it is meant to be dealt at.
        /// </summary>
        private readonly int[] places;

        public StackedDeck(params int[] cards)
        {
            // Maps a card code to a deck index: the tens start from 2 and each gets four slots
            // chosen by the last digit. So 140 gives (14 - 2) * 4 + 0 = 48, and 92 gives (9 - 2) *
            // 4 + 2 = 30.
            places = cards.Select(card => (card / 10 - 2) * 4 + card % 10).ToArray();
        }

        /// <summary>
        /// Keeps no state, so every shuffle deals the same cards, and a losing hand repeats across
        /// auto spins.
        /// </summary>
        public override int Next(int maxValue)
        {
            // When the top of the requested range is the place of the k-th card, answers k;
            // otherwise answers the top itself. For 140, 141, 52, 53, 92, Next(49) returns 0 and
            // Next(31) returns 4.
            int top = Array.IndexOf(places, maxValue - 1);
            return top >= 0 ? top : maxValue - 1;
        }
    }

    /// <summary>
    /// The deck goes in by reflection on the server's public Random field before login, so even the
    /// first spin draws from it; with no hand the server keeps its own source.
    /// </summary>
    private static GameRun AtMiniPoker(long cash = 50000, int[] hand = null, Action<ServerSettings> settings = null)
    {
        GameRun game = new GameRun(settings);
        if (hand != null)
        {
            typeof(Server).GetField("Random").SetValue(game.Server, new StackedDeck(hand));
        }
        game.LogIn(account => account.Cash = cash);
        game.Click("ButtonMiniGameScript/btnMiniPoker");
        return game;
    }

    /// <summary>
    /// Returns the edit instead of applying it, so it can go to GameRun at start or be run on live
    /// Server.Settings later; an empty list leaves the game with no stake.
    /// </summary>
    private static Action<ServerSettings> Stakes(params long[] blinds)
    {
        return settings => settings.Games.Find(config => config.GameId == "MINI_POKER").Blinds = blinds;
    }

    /// <summary>
    /// One textSession line per recorded spin; the popup is closed again so the window is left as
    /// it was.
    /// </summary>
    private static int HistoryRows(GameRun game)
    {
        game.Click(Game + "btnHistory");
        int rows = game.Screen.Count(line => line.Contains("popupHistory/container/listContent/itemTemplate(Clone)/textSession"));
        game.Click("popupHistory/container/btnClose");
        return rows;
    }

    [Fact]
    public void OpeningShowsTheGameListsStakesAndTheJackpotOfTheStakePickedByCash()
    {
        // With 600,000 cash the 50K stake is the one picked, and 250,000,000 is 5,000 times it;
        // the 1K stake shows 5,000,000 the same way.
        GameRun game = AtMiniPoker(600000, settings: Stakes(500, 2000, 50000));

        Assert.True(game.Shows(Game + "btnPays/btnPay(Clone)/Text: \"500\""));
        Assert.True(game.Shows(Game + "btnPays/btnPay(Clone)/Text: \"2K\""));
        Assert.True(game.Shows(Game + "btnPays/btnPay(Clone)/Text: \"50K\""));
        Assert.True(game.Shows(Game + "textJackpot: \"250,000,000\""));
        Assert.False(game.Shows(Game + "imgEventX4"));

        // Server-side changes reach the screen only through the client's refresh, hence the
        // three-second run before checking.
        game.Server.AddToJackpot("MINI_POKER", 50000, 1234);
        game.Server.Settings.JackpotEvent = "x4";
        game.Run(3f);
        Assert.True(game.Shows(Game + "textJackpot: \"250,001,234\""));
        Assert.True(game.Shows(Game + "imgEventX4/Text: \"x4\""));
    }

    [Fact]
    public void ASpinTakesTheStakeTurnsFiveCardsAndPaysTheHand()
    {
        // On the 1,000 stake picked next, these cards pay 3,000, so cash goes 50,000 - 1,000 +
        // 3,000 = 52,000.
        GameRun game = AtMiniPoker(50000, new[] { 140, 141, 52, 53, 92 });
        game.Click("btnPay(Clone)#2");
        Assert.True(game.Shows(Game + "textJackpot: \"5,000,000\""));

        Assert.Null(EngineScreen.Click(Game + "btnSpin"));
        game.Run(0.2f);
        Assert.True(game.Shows(Game + "spinTextEffect: \"-1,000\""));
        // The home bar groups digits with dots, while the game window uses commas.
        Assert.True(game.Shows("HomeScript/txtCash: \"49.000\""));
        game.Run(2.5f);
        Assert.True(game.Shows(Game + "winEffect/Text: \"+3,000\""));
        game.Run(1f);

        Assert.Equal(52000, game.Server.Accounts.Single().Cash);
        Assert.Equal(52000, ClientConfig.UserInfo.CASH);
        Assert.True(game.Shows("HomeScript/txtCash: \"52.000\""));
        Assert.True(game.Shows(Game + "btnSpin: [button]"));
    }

    [Fact]
    public void TooLittleCashOffersTheTopUp()
    {
        // 50 is below the default stake, so auto spin is refused before any cash moves.
        GameRun game = AtMiniPoker(50);

        game.Click(Game + "btnAutoSpin");
        Assert.True(game.Shows("Số dư không đủ, vui lòng nạp thêm."));
        game.Click("btnOk");
        Assert.True(game.Shows("ChargingBoxPopup/container/BtnClose"));
        Assert.Equal(50, game.Server.Accounts.Single().Cash);

        // Makes the next store purchase succeed, so the top-up pays and the single spin afterwards
        // goes through.
        Store.PayNextPurchase();
        game.Click("iapGoogleHolder/startupPools[3].prefab(Clone)/btnCharging#1");
        game.Click("btnOk");
        game.Click("ChargingBoxPopup/container/BtnClose");
        game.Click(Game + "btnSpin");
        game.Run(8f);
        Assert.Equal(1, HistoryRows(game));
    }

    [Fact]
    public void AutoSpinRunsUntilStopped()
    {
        GameRun game = AtMiniPoker();

        game.Click(Game + "btnAutoSpin");
        game.Run(8f);
        // Stopping lets the spin in flight finish within the four seconds; after that the history
        // count must not grow.
        game.Click(Game + "btnAutoSpin");
        game.Run(4f);
        int rows = HistoryRows(game);
        game.Run(5f);

        Assert.True(rows >= 2);
        Assert.Equal(rows, HistoryRows(game));
    }

    [Fact]
    public void HistoryGuideAndHonourBoardThenClose()
    {
        GameRun game = AtMiniPoker(50000, new[] { 140, 141, 52, 53, 92 });
        Account other = game.Server.CreateAccount("player02", "secret2");
        other.Nickname = "Người chơi 2";
        // Seeds a second player's entry with a larger amount than the spin wins, so it lists
        // first.
        game.Server.AddTopGame("MINI_POKER", other, 100, 100000, "Tứ quý");
        game.Click(Game + "btnSpin");
        game.Run(3f);

        game.Click(Game + "btnHistory");
        Assert.True(game.Shows("popupHistory/container/listContent/itemTemplate(Clone)/textSession: \"#1\""));
        Assert.True(game.Shows("itemTemplate(Clone)/textEat: \"300\""));
        game.Click("popupHistory/container/btnClose");

        game.Click(Game + "btnGuide");
        Assert.True(game.Shows("popupGuide/container/btnClose"));
        game.Click("popupGuide/container/btnClose");
        Assert.False(game.Shows("popupGuide/container/btnClose"));

        game.Click(Game + "btnVinhDanh");
        // Each row gives five lines here, so two rows make ten: the account is on a row's second
        // line (indices 1 and 6) and the hand name on its last (index 9).
        string[] board = game.Screen.Where(line => line.Contains("popupVinhDanh/container/listContent")).ToArray();
        Assert.Equal(10, board.Length);
        Assert.EndsWith("textAccount: \"Người chơi 2\"", board[1]);
        Assert.EndsWith("textAccount: \"Người chơi 1\"", board[6]);
        Assert.EndsWith("textDesc: \"Thú\"", board[9]);
        game.Click("popupVinhDanh/container/btnClose");

        game.Click(Game + "btnClose");
        Assert.False(game.Shows(Game + "btnSpin"));
        game.Click("ButtonMiniGameScript/btnMiniPoker");
        Assert.True(game.Shows(Game + "btnSpin"));
    }

    [Fact]
    public void AutoSpinStoppedBetweenTwoSpinsSpinsNoMore()
    {
        GameRun game = AtMiniPoker(50000, new[] { 31, 42, 63, 80, 131 });

        game.Click(Game + "btnAutoSpin");
        // By 1.6 seconds one spin has been charged, and stopping then must prevent a second:
        // 50,000 - 100 = 49,900.
        game.Run(1.6f);
        game.Click(Game + "btnAutoSpin");
        game.Run(5f);

        Assert.Equal(49900, game.Server.Accounts.Single().Cash);
        Assert.True(game.Shows(Game + "btnSpin: [button]"));
    }

    [Fact]
    public void TheJackpotHandPaysTheJackpotAndEndsAutoSpin()
    {
        // 549,901 is 50,000 - 100 + 500,001, one more than the 500,000 the jackpot shows
        // afterwards; a single history row shows auto spin ended after this hand.
        GameRun game = AtMiniPoker(50000, new[] { 100, 110, 120, 130, 140 });

        game.Click(Game + "btnAutoSpin");
        game.Run(8f);

        Assert.Equal(549901, game.Server.Accounts.Single().Cash);
        Assert.True(game.Shows("HomeScript/txtCash: \"549.901\""));
        Assert.True(game.Shows(Game + "textJackpot: \"500,000\""));
        Assert.Equal(1, HistoryRows(game));
    }

    [Fact]
    public void AutoSpinStopsWhenTheCashRunsOut()
    {
        // The losing hand repeats, so 250 pays two 100 stakes (250, 150, 50) before the third spin
        // is refused.
        GameRun game = AtMiniPoker(250, new[] { 31, 42, 63, 80, 131 });

        game.Click(Game + "btnAutoSpin");
        game.Run(12f);

        Assert.True(game.Shows("Số dư không đủ, vui lòng nạp thêm."));
        Assert.Equal(50, game.Server.Accounts.Single().Cash);
        Assert.Equal(2, HistoryRows(game));
    }

    [Fact]
    public void ARefusedStakeShowsTheServersErrorAndEndsAutoSpin()
    {
        GameRun game = AtMiniPoker();
        // Changes the server's stakes after the window has loaded its list, so the client still
        // offers 100, and the server refuses it.
        Stakes(200)(game.Server.Settings);

        game.Click(Game + "btnAutoSpin");
        Assert.True(game.Shows(Game + "toast/textMsg: \"Mức cược không hợp lệ, vui lòng thử lại.\""));
        game.Run(5f);

        Assert.True(game.Shows(Game + "btnSpin: [button]"));
        Assert.Equal(50000, game.Server.Accounts.Single().Cash);
        Assert.Equal(0, HistoryRows(game));
    }

    [Fact]
    public void WithNoStakesASpinShowsTheInvalidStakeToast()
    {
        // With an empty blind list no stake button is drawn, and a spin ends in the invalid-stake
        // toast without taking cash.
        GameRun game = AtMiniPoker(settings: Stakes());
        Assert.False(game.Shows(Game + "btnPays/btnPay(Clone)"));

        game.Click(Game + "btnSpin");

        Assert.True(game.Shows(Game + "toast/textMsg: \"Mức cược không hợp lệ, vui lòng thử lại.\""));
        Assert.Equal(50000, game.Server.Accounts.Single().Cash);
    }

    [Fact]
    public void LoggingOutClosesTheGame()
    {
        GameRun game = AtMiniPoker();

        game.Click("LobbyButtonManager/btnLogout");

        Assert.False(game.Shows(Game + "btnSpin"));
        Assert.False(ClientConfig.UserInfo.IS_LOGGED_IN);
    }

    [Fact]
    public void EachMiniGameHasItsOwnHonourBoard()
    {
        GameRun game = AtMiniPoker();
        // One account gets an entry in four games; each board must list only its own game's entry,
        // checked through its single textDesc line.
        Account account = game.Server.Accounts.Single();
        game.Server.AddTopGame("MINI_POKER", account, 100, 1000, "Sảnh");
        game.Server.AddTopGame("CAO_THAP", account, 1000, 5000, "Ăn non");
        game.Server.AddTopGame("TREN_DUOI", account, 2000, 4000, "Tài");
        game.Server.AddTopGame("SLOT5", account, 100, 3000, "Thắng lớn");
        // Reads the screen anew on each call, so it reflects whichever board is open.
        Func<string[]> board = () => game.Screen.Where(line => line.Contains("popupVinhDanh/container/listContent")).ToArray();
        game.Click(Game + "btnClose");

        game.Click("ButtonMiniGameScript/btnCaoThap");
        game.Click("CaoThap/inGame/btnVinhDanh");
        Assert.EndsWith("textDesc: \"Ăn non\"", Assert.Single(board(), line => line.Contains("textDesc")));
        game.Click("CaoThap/popupVinhDanh/container/btnClose");
        game.Click("CaoThap/inGame/btnClose");

        game.Click("ButtonMiniGameScript/btnTrenDuoi");
        game.Click("trenDuoiScript/inGame/btnVinhDanh");
        Assert.EndsWith("textDesc: \"Tài\"", Assert.Single(board(), line => line.Contains("textDesc")));
        game.Click("trenDuoiScript/inGame/btnClose");

        // SLOT5 opens its own scene, hence the one-second run before its board can be clicked.
        game.Click("HomeScript/gameList/btnGameSLOT5");
        game.Run(1f);
        game.Click("PokemonScript/btnVinhDanh");
        Assert.EndsWith("textDesc: \"Thắng lớn\"", Assert.Single(board(), line => line.Contains("textDesc")));
    }
}
