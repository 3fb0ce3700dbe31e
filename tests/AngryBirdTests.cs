/*
 * Drives the AngryBird slot end to end through a simulated client and an in-process server. Each
 * test logs in, walks from the home screen into the slot with AtSlot, clicks by UI path and
 * advances simulated time with Run. It then checks the screen text, sprites, the server's Account
 * and the client's cached ClientConfig values. ScriptedRandom goes into the server's Random field
 * so a test decides which symbols and multipliers a spin lands on, and MiddleRow builds the nine
 * reel symbols for that script. The draws must be queued before BtnRoll is clicked, since the
 * server takes them in order as it resolves a spin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppConfig;
using GameProtocol.ACC;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using View.GamePlay.Slot;
using Xunit;

public class AngryBirdTests
{
    /// <summary>
    /// Logs in a fresh GameRun with the given cash on the server account and clicks from the home
    /// screen into SLOT3. The 2 s of simulated time let the scene load, and the assertion stops a
    /// test early if navigation lands anywhere else. The Account handed back is the server's
    /// record, so tests can read and change the balance the server holds apart from what the client
    /// shows.
    /// </summary>
    private static GameRun AtSlot(out Account account, long cash = 50000)
    {
        GameRun game = new GameRun();
        account = game.LogIn(player => player.Cash = cash);
        game.Click("btnNext");
        game.Click("btnGameSLOT3");
        game.Run(2f);
        Assert.Equal("ANGRYBIRD_SCENE", Engine.ActiveScene);
        return game;
    }

    /// <summary>
    /// The server's draws, in its order: the 3x3 reels (reel by reel, top to bottom) and then the
    /// 2x3 multipliers; once they are used up every draw is a blank.
    /// </summary>
    private class ScriptedRandom : System.Random
    {
        /// <summary>
        /// Maps a symbol id to the raw draw the server turns into that symbol. Only ids 1 to 6 can
        /// be scripted; any other id throws KeyNotFoundException when Spin enqueues it. Symbol 5 is
        /// what MiddleRow puts around the row, and its pick, 46, is also the fallback draw.
        /// </summary>
        private static readonly Dictionary<int, int> SymbolPicks = new Dictionary<int, int> { { 1, 0 }, { 2, 1 }, { 3, 9 }, { 4, 24 }, { 5, 46 }, { 6, 96 } };
        /// <summary>
        /// Only the multipliers 0, 3, 5 and 10 can be scripted.
        /// </summary>
        private static readonly Dictionary<int, int> MultiplierPicks = new Dictionary<int, int> { { 0, 0 }, { 3, 70 }, { 5, 85 }, { 10, 95 } };
        /// <summary>
        /// Spin appends to this queue, so a second Spin made before the first is used queues behind
        /// it rather than replacing it.
        /// </summary>
        private readonly Queue<int> picks = new Queue<int>();

        /// <summary>
        /// Swaps the server's Random field by reflection, so draws are scripted from the next spin
        /// on. GetField with no binding flags finds only a public field. Keep the returned instance
        /// to queue later spins.
        /// </summary>
        public static ScriptedRandom On(GameRun game)
        {
            ScriptedRandom random = new ScriptedRandom();
            typeof(Server).GetField("Random").SetValue(game.Server, random);
            return random;
        }

        /// <summary>
        /// Queues one spin: the nine reel symbols, then up to six multipliers in the same
        /// reel-by-reel order. Multipliers left out fall to the default draw.
        /// </summary>
        public void Spin(int[] reels, params int[] multipliers)
        {
            foreach (int symbol in reels)
            {
                picks.Enqueue(SymbolPicks[symbol]);
            }
            foreach (int multiplier in multipliers)
            {
                picks.Enqueue(MultiplierPicks[multiplier]);
            }
        }

        /// <summary>
        /// Only Next(int) is overridden. An empty queue gives 46, the blank symbol's pick. Math.Min
        /// caps a pick below maxValue, so a pick of 95 against Next(10) comes back as 9.
        /// </summary>
        public override int Next(int maxValue)
        {
            return Math.Min(picks.Count > 0 ? picks.Dequeue() : 46, maxValue - 1);
        }
    }


    // A middle row of a, b, c over blanks.
    private static int[] MiddleRow(int a, int b, int c)
    {
        // Indexes 1, 4 and 7 are the middles of reels one, two and three, so a, b and c form the
        // middle line. For example, MiddleRow(3, 6, 3) gives { 5, 3, 5, 5, 6, 5, 5, 3, 5 }.
        return new[] { 5, a, 5, 5, b, 5, 5, c, 5 };
    }

    /// <summary>
    /// Finds a child of the live slot view by relative path, for checking sprites and active state
    /// that the screen text does not carry.
    /// </summary>
    private static Transform Slot(string path)
    {
        return SlotAngryBirdViewScript.Instance.transform.Find(path);
    }

    [Fact]
    public void EnterTheSlotChooseABlindAndTheJackpotRefreshes()
    {
        Account account;
        GameRun game = AtSlot(out account);
        Assert.True(game.Shows("txtMoneyPlayer: \"50.000\""));
        Assert.True(game.Shows("BtnBlind: \"100\""));
        Assert.True(game.Shows("txtJackpot: \"500.000\""));

        game.Click("BtnBlind");
        // Blinds[2] is the third choice. Picking it closes the list and switches the jackpot label
        // to the 1.000 blind's pot.
        game.Click("Blinds[2]");
        game.Run(2f);
        Assert.True(game.Shows("BtnBlind: \"1.000\""));
        Assert.False(game.Shows("Blinds[0]"));
        Assert.True(game.Shows("txtJackpot: \"5.000.000\""));

        // Adds 2,500 to the 1,000-blind pot on the server only. The label catches up within 5 s
        // with no client action: 5.000.000 + 2.500 = 5.002.500.
        game.Server.AddToJackpot("SLOT3", 1000, 2500);
        game.Run(5f);
        Assert.True(game.Shows("txtJackpot: \"5.002.500\""));
    }

    [Fact]
    public void ASpinStopsOnTheServersSymbolsLightsTheLinesAndPays()
    {
        Account account;
        GameRun game = AtSlot(out account);
        int[] reels = MiddleRow(3, 6, 3);
        // The multiplier draws 0, 0, 0, 5, 0, 3 put x5 and x3 on the top and bottom of the second
        // 2x3 column, off the middle row.
        ScriptedRandom.On(game).Spin(reels, 0, 0, 0, 5, 0, 3);

        game.Click("BtnRoll");
        // The 100 blind leaves the shown balance as soon as Roll is clicked, and the button stays
        // disabled until the spin settles.
        Assert.True(game.Shows("txtMoneyPlayer: \"49.900\""));
        Assert.False(game.Shows("BtnRoll: [button]"));
        game.Run(1.6f);
        for (int i = 0; i < 9; i++)
        {
            // Reel i sits at column i / 3 and row i % 3; i = 4 is _columnResult3x3[1]/items[1],
            // the middle of reel two. Symbol n shows the sprite sprItems[n - 1].
            Image image = Slot("_columnResult3x3[" + i / 3 + "]/items[" + i % 3 + "]").GetComponent<Image>();
            Assert.Equal("sprItems[" + (reels[i] - 1) + "]", image.sprite.name);
        }
        // The x5, drawn fourth, sits at the top of the second multiplier column.
        Assert.Equal("sprItems2x3[2]", Slot("_columnResult2x3[1]/items[0]").GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { 13 }, Enumerable.Range(0, 27).Where(i => Slot("Effect/lines[" + i + "]").gameObject.activeSelf));

        game.Run(3f);
        // 49.900 + 35 = 49.935. The win equals that of three plain 3s in
        // HelpHistoryAndTopWinnersPanels, so the 6 counts as a 3 and the off-row x5 and x3 add
        // nothing.
        Assert.True(game.Shows("txtMoneyWin: \"35\""));
        Assert.True(game.Shows("txtMoneyPlayer: \"49.935\""));
        Assert.True(game.Shows("BtnRoll: [button]"));
        Assert.Equal(49935, account.Cash);
        Assert.Equal(49935, ClientConfig.UserInfo.CASH);
    }

    [Fact]
    public void TrialPlayMovesNoCashAndAutoAndSpeedUpKeepSpinning()
    {
        Account account;
        GameRun game = AtSlot(out account);
        ScriptedRandom random = ScriptedRandom.On(game);
        // Trial mode swaps the button sprite to sprStopTrial, and a second click restores
        // sprTrialPlay.
        game.Click("BtnTrialPlay");
        Assert.Equal("sprStopTrial", Slot("Header/BtnTrialPlay").GetComponent<Image>().sprite.name);
        game.Click("BtnRoll");
        game.Run(8f);
        // A trial spin shows a nonzero win, yet neither the label nor the account moves from
        // 50.000.
        Assert.True(game.Shows("txtMoneyWin: \""));
        Assert.False(game.Shows("txtMoneyWin: \"0\""));
        Assert.True(game.Shows("txtMoneyPlayer: \"50.000\""));
        Assert.Equal(50000, account.Cash);
        game.Click("BtnTrialPlay");
        Assert.Equal("sprTrialPlay", Slot("Header/BtnTrialPlay").GetComponent<Image>().sprite.name);

        // Auto spin disables Roll and Speed while it runs. After it is turned off, 3 s let the
        // spin in flight finish before spins are counted.
        game.Click("BtnAutoRotate");
        Assert.False(game.Shows("BtnRoll: [button]"));
        Assert.False(game.Shows("BtnSpeed: [button]"));
        game.Run(9f);
        game.Click("BtnAutoRotate");
        game.Run(3f);
        // No spin is scripted here, so every draw is blank, and the count divides the cash drop by
        // the 100 blind. The check 3 s later shows that no spin starts once auto is off.
        long autoSpins = (50000 - account.Cash) / 100;
        Assert.True(game.Shows("BtnRoll: [button]"));
        game.Run(3f);
        Assert.Equal(50000 - autoSpins * 100, account.Cash);

        game.Click("BtnSpeed");
        Assert.False(game.Shows("BtnAutoRotate: [button]"));
        game.Run(9f);
        game.Click("BtnSpeed");
        game.Run(3f);
        // Speed mode gets the same 9 s window and must fit in more spins than auto did; its count
        // is the total drop less the auto spins.
        long speedSpins = (50000 - account.Cash) / 100 - autoSpins;
        Assert.InRange(autoSpins, 3, 4);
        Assert.True(speedSpins > autoSpins);
        Assert.True(game.Shows("BtnAutoRotate: [button]"));

        // A jackpot ends auto spin.
        long cash = account.Cash - 100 + game.Server.Jackpot("SLOT3", 100) + 1;
        random.Spin(MiddleRow(1, 1, 1));
        game.Click("BtnAutoRotate");
        // 12 s leaves room for several spins, so a balance changed by exactly one outcome shows
        // that auto stopped at the jackpot.
        game.Run(12f);
        Assert.Equal(cash, account.Cash);
        Assert.True(game.Shows("BtnRoll: [button]"));
    }

    [Fact]
    public void WildsMultipliersAndTheJackpotGradeTheWin()
    {
        Account account;
        GameRun game = AtSlot(out account);
        ScriptedRandom random = ScriptedRandom.On(game);

        // Three wilds pay as the top symbol (a stake), times x5 and x3: a big win.
        random.Spin(MiddleRow(6, 6, 6), 0, 5, 0, 0, 3, 0);
        // The x5 and x3 are at indexes 1 and 4, the middles of both multiplier columns, so they
        // apply: 100 × 5 × 3 = 1.500.
        game.Click("BtnRoll");
        game.Run(3.6f);
        Assert.True(game.Shows("effectBigWin/TextMoney: \"1.500\""));
        game.Run(4f);

        // Three 2s with x10 and x5 on the middle row give 100 × 10 × 5 = 5.000, which shows in
        // effectMegaWin rather than effectBigWin.
        random.Spin(MiddleRow(2, 2, 2), 0, 10, 0, 0, 5, 0);
        game.Click("BtnRoll");
        game.Run(3.6f);
        Assert.True(game.Shows("effectMegaWin/TextMoney: \"5.000\""));
        game.Run(4f);

        // The jackpot is the pot, with no multiplier, and the pot starts again.
        random.Spin(MiddleRow(1, 1, 1), 0, 10, 0, 0, 10, 0);
        game.Click("BtnRoll");
        game.Run(3.6f);
        // The pot was 500.000, and each of the three 100 spins added 1, giving 500.003.
        Assert.True(game.Shows("effectNoHu/TextMoney: \"500.003\""));
        game.Run(2f);
        Assert.True(game.Shows("txtMoneyWin: \"500.003\""));
        // The balance is 50.000, less three blinds, plus both wins and the pot. Afterwards the
        // 100-blind pot is back at 500.000.
        Assert.Equal(50000 - 300 + 1500 + 5000 + 500003, account.Cash);
        Assert.Equal(500000, game.Server.Jackpot("SLOT3", 100));
    }

    [Fact]
    public void TooLittleCashOffersTopUpAndTheServerRefusesWhatItCannotTake()
    {
        Account account;
        // Cash of 50 is below the 100 blind, so the roll is refused while the screen also knows
        // the balance as 50. OK then opens the charging box.
        GameRun game = AtSlot(out account, 50);
        game.Click("BtnRoll");
        Assert.True(game.Shows("Số tiền không đủ để chơi. Vui lòng nạp thêm tiền!"));
        game.Click("btnOk");
        Assert.True(game.Shows("ChargingBoxPopup/container/BtnClose: [button]"));

        // The balance went elsewhere since the screen learnt it: the server refuses, the balance
        // label comes back, and the reels stop when no result follows.
        game = AtSlot(out account);
        // Only the server's copy drops to 50. The client still shows 50.000, so it rolls, and
        // after the refusal it restores that label.
        account.Cash = 50;
        game.Click("BtnRoll");
        Assert.True(game.Shows("Số tiền không đủ để chơi. Vui lòng nạp thêm tiền!"));
        Assert.True(game.Shows("txtMoneyPlayer: \"50.000\""));
        game.Click("btnOk");
        Assert.False(game.Shows("BtnRoll: [button]"));
        // After 5.5 s with no result the reels stop with the connection notice and Roll returns.
        // The server never charged, so the account stays at 50.
        game.Run(5.5f);
        Assert.True(game.Shows("Kết nối không ổn định, Vui lòng kiểm tra lại mạng!"));
        Assert.True(game.Shows("BtnRoll: [button]"));
        Assert.Equal(50, account.Cash);

        game = AtSlot(out account);
        // The server now accepts only a 1.000 blind while the client still offers 100. The spin is
        // refused as an invalid stake and nothing is taken.
        game.Server.Settings.Games.Find(g => g.GameId == "SLOT3").Blinds = new long[] { 1000 };
        game.Click("BtnRoll");
        Assert.True(game.Shows("Mức cược không hợp lệ, vui lòng thử lại."));
        Assert.Equal(50000, account.Cash);
    }

    [Fact]
    public void HelpHistoryAndTopWinnersPanels()
    {
        Account account;
        GameRun game = AtSlot(out account);
        // One scripted spin of three 3s wins 35, and the second roll falls back to blanks and wins
        // 0. The MINI_POKER entry belongs to another game.
        ScriptedRandom.On(game).Spin(MiddleRow(3, 3, 3));
        game.Server.AddTopGame("MINI_POKER", account, 100, 90000, "Tứ quý");
        game.Click("BtnRoll");
        game.Run(8f);
        game.Click("BtnRoll");
        game.Run(5f);

        game.Click("BtnHelp");
        Assert.True(game.Shows("PanelHelp/container/btnClose: [button]"));
        game.Click("PanelHelp/container/btnClose");
        Assert.False(game.Shows("PanelHelp"));

        game.Click("BtnNote");
        // History rows come from the screen dump; timestamps are dropped and the quoted text is
        // kept. Newest comes first, so blank spin #2 (bet 100, win 0) comes before #1 (bet 100,
        // win 35, Thắng).
        List<string> rows = game.Screen.Where(line => line.Contains("PanelHistory/container/listContent")).ToList();
        Assert.Equal(new[] { "\"#2\"", "\"100\"", "\"0\"", "\"#1\"", "\"100\"", "\"35\"", "\"Thắng\"" },
            rows.Where(row => !row.Contains("TextTime")).Select(row => row.Substring(row.IndexOf('"'))));
        game.Click("PanelHistory/container/btnClose");

        game.Click("BtnTop");
        // The winners list is per game: the slot's 35 is listed under the player's display name,
        // and the larger MINI_POKER win is not.
        Assert.True(game.Shows("PanelRichestMan/container/listContent/itemTemp(Clone)/textWin: \"35\""));
        Assert.True(game.Shows("textAccount: \"Người chơi 1\""));
        Assert.False(game.Shows("textWin: \"90.000\""));
    }

    [Fact]
    public void MusicSoundCashReceivedBackAndAnotherLogin()
    {
        // As a fresh install has them; the settings outlive a run.
        ClientConfig.Sound.ENABLE = ClientConfig.Sound.ENABLE_BGSOUND = true;
        Account account;
        GameRun game = AtSlot(out account);
        // Entering the slot starts its background track. BtnMusic toggles ENABLE_BGSOUND, stopping
        // or restarting that track, and BtnSound toggles ENABLE.
        Assert.Contains(ClientConfig.Sound.SoundId.Background_Slot33, ClientConfig.Sound.PLAYING);
        game.Click("BtnSetting");
        game.Click("BtnMusic");
        Assert.False(ClientConfig.Sound.ENABLE_BGSOUND);
        Assert.DoesNotContain(ClientConfig.Sound.SoundId.Background_Slot33, ClientConfig.Sound.PLAYING);
        game.Click("BtnMusic");
        Assert.Contains(ClientConfig.Sound.SoundId.Background_Slot33, ClientConfig.Sound.PLAYING);
        game.Click("BtnSound");
        Assert.False(ClientConfig.Sound.ENABLE);
        game.Click("BtnSound");
        Assert.True(ClientConfig.Sound.ENABLE);

        // The server balance is raised first, and the ACC5 push then carries the new total. Within
        // 1 s the client shows the pushed Cash and its message.
        account.Cash += 20000;
        game.Server.Push(account, "ACC5", new ACC5_Push { Cash = account.Cash, Message = "Bạn nhận được 20.000 từ daily1." });
        game.Run(1f);
        Assert.True(game.Shows("txtMoneyPlayer: \"70.000\""));
        Assert.True(game.Shows("Bạn nhận được 20.000 từ daily1."));

        game.Click("BtnBack");
        game.Run(1f);
        Assert.Equal("HOME_SCENE", Engine.ActiveScene);
        game.Click("btnGameSLOT3");
        game.Run(1f);

        // A login to the same account from another device makes the client show the notice. OK
        // returns home and clears IS_LOGGED_IN.
        game.OtherDevice("player01", "secret1");
        game.Run(1f);
        Assert.True(game.Shows("Tài khoản của bạn vừa đăng nhập trên thiết bị khác."));
        game.Click("btnOk");
        game.Run(1f);
        Assert.Equal("HOME_SCENE", Engine.ActiveScene);
        Assert.False(ClientConfig.UserInfo.IS_LOGGED_IN);
    }
}
