/*
 * Plays the SLOT5 slot scene against the simulated server with each spin's reels chosen in
 * advance, checking balance, line pays, bonus and free spins, auto and fast modes, popups and
 * account flows. InSlot installs a Reels as the server's random source before login, opens the
 * game and waits for the scene. Tests then queue spins with Reels.Spin, usually from Map, in the
 * order they will be played. Reels answers queued draws first and falls back to its seeded
 * sequence, so unqueued draws still repeat from run to run. Text and Cell read scene components
 * directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AppConfig;
using BrareVo.Pokemon;
using GameProtocol.ACC;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PokemonTests
{
    /// <summary>
    /// The server's random numbers, seeded, with the reels of the next spins laid out first.
    /// </summary>
    private class Reels : System.Random
    {
        // Where each symbol id starts among the server's 32 weighted draws.
        private static readonly int[] Starts = { 0, 2, 6, 12, 20, 30, 31 };

        /// <summary>
        /// Queued draws, first in first out; the same queue serves every source this object is
        /// installed in, as the demo test does.
        /// </summary>
        private readonly Queue<int> draws = new Queue<int>();

        public Reels() : base(7)
        {
        }

        /// <summary>
        /// The next spin stops on map (reel by reel, rows top to bottom); bonus balls take the
        /// prizes of the given picks (0 to 3: one, two, three or five total stakes).
        /// </summary>
        public void Spin(byte[][] map, params int[] bonusPicks)
        {
            // One draw per cell in map order, reel 0 top to bottom and then reel 1; each id
            // becomes the first draw of its range.
            foreach (byte id in map.SelectMany(reel => reel))
            {
                draws.Enqueue(Starts[id - 1]);
            }
            foreach (int pick in bonusPicks)
            {
                // Picks go in as raw values 0 to 3 after the cells, without going through Starts.
                draws.Enqueue(pick);
            }
        }

        public override int Next(int maxValue)
        {
            // Only this overload is replaced, and a queued value is returned whatever maxValue
            // asks.
            return draws.Count > 0 ? draws.Dequeue() : base.Next(maxValue);
        }
    }


    private static GameRun InSlot(out Account account, out Reels reels, long cash = 50000)
    {
        GameRun game = new GameRun();
        reels = new Reels();
        typeof(Server).GetField("Random").SetValue(game.Server, reels);
        account = game.LogIn(player => player.Cash = cash);
        game.Click("btnGameSLOT5");
        game.Run(1f);
        // Fails early if the slot scene is not active after the one-second run.
        Assert.Equal("POKEMON_SCENE", Engine.ActiveScene);
        return game;
    }

    /// <summary>
    /// Reels on which no line pays (symbol 5 and another by turns), but for icon along the top
    /// row of the first topReels reels: line 2 runs along it.
    /// </summary>
    private static byte[][] Map(byte icon = 0, int topReels = 0)
    {
        byte[][] map = new byte[5][];
        for (int reel = 0; reel < 5; reel++)
        {
            // Filler alternates 5 and 2 across reels so no neighbouring reels match; when the icon
            // is 2 the odd reels use 3, so the filler never repeats the icon.
            byte plain = (byte)(reel % 2 == 0 ? 5 : icon == 2 ? 3 : 2);
            // Map(4, 3) gives a top row of 4, 4, 4, 2, 5 over rows of 5, 2, 5, 2, 5; with topReels
            // 0 the icon is never used.
            map[reel] = new[] { reel < topReels ? icon : plain, plain, plain };
        }
        return map;
    }

    /// <summary>
    /// What a text of the slot holds, shown or not (the win effects count up and hide).
    /// </summary>
    private static string Text(string path)
    {
        return PokemonScript.instance.transform.Find(path).GetComponent<Text>().text;
    }

    private static string Cell(int reel, int row)
    {
        // Rows are 0-based here, but the images are named imgResult1 to imgResult3.
        Transform column = PokemonScript.instance.transform.Find("columns[" + reel + "]/imgResult" + (row + 1));
        // Sprite names carry the 0-based symbol index, so id 4 shows as sprResults[3].
        return column.GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void EnteringTheSlotShowsTheBetAndRefreshesItsJackpot()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);

        // Defaults: bet 100 on 20 lines gives the 2,000 total, and the jackpot shown belongs to
        // the 100 bet.
        Assert.True(game.Shows("textSoDu: \"50,000\""));
        Assert.True(game.Shows("btnBet/Text: \"100\""));
        Assert.True(game.Shows("btnLines/Text: \"20\""));
        Assert.True(game.Shows("textTotalBet: \"2,000\""));
        Assert.True(game.Shows("textJackpot: \"500,000\""));

        game.Server.AddToJackpot("SLOT5", 100, 1234);
        game.Run(3f);
        Assert.True(game.Shows("textJackpot: \"501,234\""));
    }

    [Fact]
    public void ASpinTakesTheStakeStopsOnTheServersReelsAndPaysTheLines()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);
        byte[][] map = Map(4, 3);
        reels.Spin(map);

        // The total bet leaves the balance at once (50,000 - 2,000) while the reels turn with the
        // spin button hidden.
        game.Click("btnSpin");
        Assert.True(game.Shows("textSoDu: \"48,000\""));
        Assert.False(game.Shows("btnSpin"));
        game.Run(3.5f);

        Assert.True(game.Shows("tfImageWinCash/textWinCash: \"800\""));
        game.Run(1f);
        // The win is counted up first and only then added: 48,000 + 800 = 48,800 on screen, on the
        // server account and in the client's stored cash.
        Assert.True(game.Shows("textWinNow: \"800\""));
        Assert.True(game.Shows("textSoDu: \"48,800\""));
        Assert.Equal(48800, account.Cash);
        Assert.Equal(48800, ClientConfig.UserInfo.CASH);
        for (int reel = 0; reel < 5; reel++)
        {
            for (int row = 0; row < 3; row++)
            {
                Assert.Equal("sprResults[" + (map[reel][row] - 1) + "]", Cell(reel, row));
            }
        }
        Assert.True(game.Shows("btnSpin: [button]"));
        // The spin also grows the 100-bet jackpot from 500,000 to 500,020.
        Assert.Equal(500020, game.Server.Jackpot("SLOT5", 100));
    }

    [Fact]
    public void FreeSpinsAndTheBonusRoundArePaid()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);
        byte[][] map = Map();
        for (int reel = 0; reel < 3; reel++)
        {
            map[reel][1] = PokemonSpinDemo.ICON_FREE_SPIN;
            map[reel][2] = PokemonSpinDemo.ICON_BONUS;
        }
        // Three reels carry the free-spin icon in the middle row and the bonus icon in the bottom
        // row, so one spin starts both features; picks 0, 1 and 2 pay one, two and three total
        // stakes.
        reels.Spin(map, 0, 1, 2);
        for (int i = 0; i < 5; i++)
        {
            reels.Spin(Map());
        }

        game.Click("btnSpin");
        game.Run(5f);
        Assert.True(game.Shows("textBallNumberLeft: \"SỐ BÓNG CÒN LẠI: 3\""));
        game.Click("Ball4");
        game.Click("Ball9");
        Assert.True(game.Shows("Ball4/text: \"2,000\""));
        Assert.True(game.Shows("Ball9/text: \"4,000\""));
        Assert.True(game.Shows("textTotalCash: \"Tổng nhận: 6,000\""));
        // With no third click, the last ball is settled within the 18 seconds: 2,000 + 4,000 +
        // 6,000 = 12,000.
        game.Run(18f);
        Assert.True(game.Shows("textTotalCash: \"Tổng nhận: 12,000\""));

        game.Run(1.5f);
        Assert.True(game.Shows("freeSpinEffect/textNumberFreeSpin: \"x5\""));
        Assert.True(game.Shows("tfFreeSpin/textFreeSpin: \"Lượt quay miễn phí: 5\""));
        // 50,000 - 2,000 + 12,000 = 60,000; the five free spins take no stake and their maps pay
        // nothing, so it stays there.
        Assert.Equal(60000, account.Cash);
        game.Run(25f);
        Assert.False(game.Shows("textFreeSpin"));
        Assert.True(game.Shows("btnSpin: [button]"));
        Assert.True(game.Shows("textSoDu: \"60,000\""));
        Assert.Equal(60000, account.Cash);
    }

    [Fact]
    public void ADemoSpinMovesNoCash()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);
        // The demo spin draws from its own private source, so the same Reels goes there to stop it
        // on Map(4, 3).
        typeof(PokemonSpinDemo).GetField("random", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(PokemonSpinDemo.GetInstance(), reels);
        reels.Spin(Map(4, 3));

        game.Click("btnTestSpin");
        game.Click("btnSpin");
        game.Run(6f);

        Assert.True(game.Shows("textWinNow: \"800\""));
        Assert.True(game.Shows("textSoDu: \"50,000\""));
        Assert.Equal(50000, account.Cash);
        Assert.Equal(50000, ClientConfig.UserInfo.CASH);
        Assert.Equal(500000, game.Server.Jackpot("SLOT5", 100));
    }

    [Fact]
    public void AutoSpinAndFastModeChainSpinsUntilTurnedOff()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);
        for (int i = 0; i < 20; i++)
        {
            // Every queued map loses its whole 2,000 stake, so cash lost divided by 2,000 counts
            // the spins.
            reels.Spin(Map());
        }

        game.Click("btnAutoSpin");
        Assert.False(game.Shows("btnBoost"));
        game.Run(11f);
        game.Click("btnAutoSpin");
        // The four seconds let the spin in flight finish before counting.
        game.Run(4f);
        long autoSpins = (50000 - account.Cash) / 2000;
        Assert.True(game.Shows("btnSpin: [button]"));
        Assert.True(game.Shows("btnBoost: [button]"));

        game.Click("btnBoost");
        Assert.False(game.Shows("btnAutoSpin"));
        game.Run(11f);
        game.Click("btnBoost");
        game.Run(4f);
        long fastSpins = (50000 - account.Cash) / 2000 - autoSpins;
        Assert.True(game.Shows("btnAutoSpin: [button]"));

        Assert.True(autoSpins >= 3);
        // Fast mode must fit more spins than auto mode into the same 11 seconds, and none may
        // start once it is off.
        Assert.True(fastSpins > autoSpins);
        game.Run(6f);
        Assert.Equal(autoSpins + fastSpins, (50000 - account.Cash) / 2000);
    }

    [Fact]
    public void TheBetAndTheLinesSetTheStake()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);

        // The bet steps from 100 to 1,000 and returns to 100 on the third click; the jackpot
        // follows the bet.
        game.Click("btnBet");
        Assert.True(game.Shows("btnBet/Text: \"1,000\""));
        Assert.True(game.Shows("textTotalBet: \"20,000\""));
        Assert.True(game.Shows("textJackpot: \"5,000,000\""));
        game.Click("btnBet");
        game.Click("btnBet");
        Assert.True(game.Shows("btnBet/Text: \"100\""));
        Assert.True(game.Shows("textJackpot: \"500,000\""));

        game.Click("btnLines");
        // Clicking all twenty lines leaves one selected, so the total is 100.
        for (int i = 0; i < 20; i++)
        {
            game.Click("btnLines[" + i + "]");
        }
        Assert.True(game.Shows("btnLines/Text: \"1\""));
        Assert.True(game.Shows("textTotalBet: \"100\""));
        game.Click("btnSelectAll");
        Assert.True(game.Shows("btnLines/Text: \"20\""));
        game.Click("btnLines[0]");
        game.Click("btnLines[1]");
        Assert.True(game.Shows("btnLines/Text: \"18\""));
        Assert.True(game.Shows("textTotalBet: \"1,800\""));
        game.Click("popupSelectLines/btnClose");
        Assert.False(game.Shows("btnLines[2]"));

        reels.Spin(Map(4, 3));
        game.Click("btnSpin");
        game.Run(6f);
        Assert.Equal(50000 - 1800, account.Cash);
    }

    [Fact]
    public void TheHistoryADetailTheGuideAndTheHonourBoard()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);
        reels.Spin(Map(4, 3));
        reels.Spin(Map(3, 4));
        game.Click("btnSpin");
        game.Run(6f);
        game.Click("btnSpin");
        game.Run(6f);

        game.Click("btnHistory");
        List<string> sessions = game.Screen.Where(line => line.Contains("/textSession:")).ToList();
        Assert.Equal(2, sessions.Count);
        Assert.EndsWith("\"#2\"", sessions[0]);
        Assert.True(game.Shows("textWin: \"4,500\""));
        game.Click("btnDetail#1");
        Assert.True(game.Shows("popupHistoryDetail/textWinLines: \"Dòng 2: 4,500\""));
        game.Click("popupHistoryDetail/btnClose");
        game.Click("popupHistory/container/btnClose");
        Assert.False(game.Shows("textSession"));

        game.Click("btnGuide");
        Assert.True(game.Shows("popupGuide/container/btnClose: [button]"));
        game.Click("popupGuide/container/btnClose");

        game.Click("btnVinhDanh");
        Assert.True(game.Shows("popupVinhDanh/container/listContent/itemTemplate(Clone)/textAccount: \"Người chơi 1\""));
        Assert.True(game.Shows("popupVinhDanh/container/listContent/itemTemplate(Clone)/textWin: \"4,500\""));
    }

    [Fact]
    public void OptionsSoundMusicAndBackToTheLobby()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);

        // Each toggle is clicked twice, so the shared sound settings end as they started for later
        // tests.
        bool sound = ClientConfig.Sound.ENABLE;
        bool music = ClientConfig.Sound.ENABLE_BGSOUND;
        game.Click("btnOptions");
        game.Click("btnSound");
        Assert.Equal(!sound, ClientConfig.Sound.ENABLE);
        game.Click("btnMusic");
        Assert.Equal(!music, ClientConfig.Sound.ENABLE_BGSOUND);
        game.Click("btnSound");
        game.Click("btnMusic");
        Assert.Equal(sound, ClientConfig.Sound.ENABLE);
        Assert.Equal(music, ClientConfig.Sound.ENABLE_BGSOUND);

        game.Click("btnBack");
        game.Run(1f);
        Assert.Equal("HOME_SCENE", Engine.ActiveScene);
        Assert.True(game.Shows("txtCash: \"50.000\""));
    }

    [Fact]
    public void CashReceivedShowsAndAnotherLoginPushesThePlayerOut()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);

        account.Cash += 20000;
        // The push carries the new total, which the balance shows once the run delivers it.
        game.Server.Push(account, "ACC5", new ACC5_Push { Cash = account.Cash, Message = "Bạn nhận được 20.000 từ daily1." });
        game.Run(1f);
        Assert.True(game.Shows("Bạn nhận được 20.000 từ daily1."));
        Assert.True(game.Shows("textSoDu: \"70,000\""));

        // A login from another device pushes this one out: a notice, then home and logged out
        // after confirming.
        game.OtherDevice("player01", "secret1");
        game.Run(1f);
        Assert.True(game.Shows("Tài khoản của bạn vừa đăng nhập trên thiết bị khác."));
        game.Click("btnOk");
        game.Run(1f);
        Assert.Equal("HOME_SCENE", Engine.ActiveScene);
        Assert.False(ClientConfig.UserInfo.IS_LOGGED_IN);
    }

    [Fact]
    public void BigAndMegaWinsAndTheJackpotPlayTheirEffects()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);
        reels.Spin(Map(3, 5));
        reels.Spin(Map(2, 5));
        // Five of symbol 3 pays 20,000 (big win), five of symbol 2 pays 60,000 (mega win), and
        // five jackpot icons win the jackpot.
        reels.Spin(Map(PokemonSpinDemo.ICON_JACKPOT, 5));

        game.Click("btnSpin");
        game.Run(8f);
        Assert.Equal("20,000", Text("bigWinEffect/textCash"));
        game.Click("btnSpin");
        game.Run(8f);
        Assert.Equal("60,000", Text("megaWinEffect/textCash"));
        // Two 2,000 stakes: 50,000 - 4,000 + 20,000 + 60,000 = 126,000.
        Assert.Equal(50000 - 4000 + 20000 + 60000, account.Cash);

        // The jackpot paid includes the 20 that this spin's 2,000 stake adds to it.
        long jackpot = game.Server.Jackpot("SLOT5", 100) + 20;
        game.Click("btnAutoSpin");
        game.Run(8f);
        Assert.Equal(Utils.formatNumber(jackpot), Text("jackpotEffect/textCash"));
        Assert.Equal(126000 - 2000 + jackpot, account.Cash);
        // The pot resets, and auto spin ends after the jackpot, so five more seconds change
        // nothing.
        Assert.Equal(500000, game.Server.Jackpot("SLOT5", 100));
        Assert.True(game.Shows("textSoDu: \"" + Utils.formatNumber(account.Cash) + "\""));
        Assert.True(game.Shows("btnSpin: [button]"));
        game.Run(5f);
        Assert.Equal(126000 - 2000 + jackpot, account.Cash);
    }

    [Fact]
    public void TooLittleCashOffersTopUpAndTakesNoSpin()
    {
        Account account;
        Reels reels;
        // 1,500 is below the 2,000 default stake.
        GameRun game = InSlot(out account, out reels, 1500);

        game.Click("btnSpin");
        Assert.True(game.Shows("Số dư không đủ, vui lòng nạp thêm."));
        game.Click("btnOk");
        game.Click("BtnIAPGoogle");
        game.Click("iapGoogleHolder/startupPools[3].prefab(Clone)/btnCharging#1");
        // Without Store.PayNextPurchase the purchase stays unpaid, so no cash arrives.
        Assert.True(game.Shows("Giao dịch chưa được thanh toán."));
        Assert.Equal(1500, account.Cash);
        Assert.True(game.Shows("btnSpin: [button]"));

        game.Click("btnOk");
        game.Click("BtnGiftCode");
        game.Type("inputGiftcode", "TANTHU");
        game.Type("inputCaptcha", game.Captcha);
        game.Click("btnSubmitGiftcode");
        // The gift code adds 10,000: 1,500 becomes 11,500.
        Assert.True(game.Shows("textSoDu: \"11,500\""));

        // With no phone for an OTP, agreeing to bind one opens the account box's secure tab.
        game.Click("btnOk");
        game.Click("BtnTabTransfer");
        game.Click("btnGetOTP");
        game.Click("btnOk");
        Assert.True(game.Shows("Quý khách chưa cập nhật số điện thoại để nhận OTP. Cập nhật ngay?"));
        game.Click("btnOk");
        Assert.True(game.Shows("AccountBoxInitializer/AccountBoxPopup/container/goTabSecure/_secure/inputPhoneNumber"));
        game.Type("_secure/inputPhoneNumber", "0912345667");
        game.Click("_secure/btnGetOTP");
        game.Click("btnOk");
        game.Click("btnOk");
        game.Type("_secure/goOTP/inputOTP", game.Otp);
        game.Click("_secure/btnSubmit");
        Assert.True(game.Shows("Cập nhật thông tin thành công."));
        Assert.Equal("0912345667", account.Phone);

        // The VIP tab's exchange opens the scene's own charging box on its exchange tab.
        game.Click("BtnTabVIP");
        game.Click("_vip/btnExchange");
        Assert.True(game.Shows("ChargingBoxInitializer/ChargingBoxPopup/container/goTabExchange/BtnExchangeTelcom"));
        // No exception may be logged anywhere in the whole flow.
        Assert.DoesNotContain("Exception", game.Log);
    }

    [Fact]
    public void TheServerRefusesAStakeTheAccountNoLongerHas()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);
        // Only the server's account is lowered, so the client still shows 50,000 and sends a stake
        // the server refuses.
        account.Cash = 1000;

        game.Click("btnAutoSpin");
        Assert.True(game.Shows("Số dư không đủ, vui lòng nạp thêm."));
        Assert.Contains("Loi roi: Số dư không đủ, vui lòng nạp thêm.", game.Log);
        Assert.Equal(1000, account.Cash);
        game.Click("btnOk");
        Assert.True(game.Shows("btnSpin: [button]"));
        Assert.True(game.Shows("btnBoost: [button]"));
        game.Click("btnHistory");
        Assert.False(game.Shows("textSession"));
    }

    [Fact]
    public void AReconnectStopsAutoSpin()
    {
        Account account;
        Reels reels;
        GameRun game = InSlot(out account, out reels);

        game.Click("btnAutoSpin");
        // Dropping the connection during auto spin must end it, so cash stays fixed over a further
        // ten seconds.
        game.Server.Drop();
        game.Run(10f);

        Assert.True(game.Shows("btnSpin: [button]"));
        Assert.True(game.Shows("btnBoost: [button]"));
        long cash = account.Cash;
        game.Run(10f);
        Assert.Equal(cash, account.Cash);
    }
}
