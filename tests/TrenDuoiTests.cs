/*
 * Tests for the Tài/Xỉu over-under mini game, which is reached from the lobby and driven through
 * the same GameRun harness: tests click buttons, run frames or game time, and read on-screen text.
 * Text and Value parse the screen lines, which have the form `path: "value"`, so a test can ask
 * for the current text of a UI element by the tail of its path. RunUntil steps single engine
 * frames until a condition holds. BetBothSides places a 1,000 bet on up and a 500 bet on down, so
 * both outcomes can be checked against known cash: 48,500 after betting, then 50,500 if up wins or
 * 49,500 if down wins.
 */
using System;
using System.Linq;
using AppConfig;
using BrareVo.TrenDuoi;
using ExitGames.Client.Photon;
using GameProtocol.MBS;
using GameProtocol.MSG;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrenDuoiTests
{
    private const string Password = "secret1";

    /// <summary>
    /// Logs player01 in through the login form; the lobby opens.
    /// </summary>
    private static GameRun InLobby(long cash = 50000)
    {
        GameRun game = new GameRun();
        // The callback sets the account's cash before the login, so the lobby already shows that
        // amount.
        game.LogIn(account => account.Cash = cash);
        Assert.Equal("HOME_SCENE", Engine.ActiveScene);
        return game;
    }

    private static GameRun AtTrenDuoi(long cash = 50000)
    {
        GameRun game = InLobby(cash);
        game.Click("btnTrenDuoi");
        return game;
    }

    /// <summary>
    /// The text a visible object at this path shows, or null.
    /// </summary>
    private static string Text(string path)
    {
        // A "/" is put in front of both the line and the path so that the path matches only at a
        // segment boundary. The last matching line is used when several objects share the path
        // tail.
        string line = EngineScreen.Lines().LastOrDefault(l => ("/" + l).Contains("/" + path + ": \""));
        // A null result means no visible object at that path shows any text.
        return line == null ? null : Value(line);
    }

    private static string Value(string line)
    {
        // Takes everything after the first `: "` and strips the trailing quote; e.g.
        // `x/textTotalCoinUp: "6,000"` gives `6,000`. TrimEnd removes every trailing quote, so a
        // value that itself ends in a quote loses it.
        return line.Substring(line.IndexOf(": \"") + 3).TrimEnd('"');
    }

    private static void RunUntil(Func<bool> done)
    {
        // At most 3000 single frames, and the assertion below fails the test if the condition
        // still does not hold.
        for (int i = 0; i < 3000 && !done(); i++)
        {
            Engine.Frame();
        }
        Assert.True(done());
    }

    private static void BetBothSides(GameRun game)
    {
        game.Click("btnBetUp");
        // Chip 3 is 1,000 and chip 2 is 500; the history test reads these back as the high and low
        // bets.
        game.Click("chip(Clone)#3");
        game.Click("btnAgree");
        game.Click("btnBetDown");
        game.Click("chip(Clone)#2");
        game.Click("btnAgree");
    }

    private static Transform Place(string path)
    {
        // Path is relative to the game's inGame/place object; Find returns null if it is missing.
        return TrenDuoiScript.Instance.transform.Find("inGame/place/" + path);
    }

    [Fact]
    public void OpeningShowsTheCountdownBothSidesAndTheLastResults()
    {
        GameRun game = InLobby();
        Account other = game.Server.CreateAccount("player02", Password);
        // Slot 1 is up: the other player stakes 1,000 on it during the first round.
        ServerPeer peer = GameRun.Send(game.OtherDevice("player02", Password), new MBS2_Request { Slot = 1, CashBet = 1000 });
        // Round one lasts 55 s, so past 56 s it is settled and the second round has begun.
        RunUntil(() => Time.time > 56f);
        // The other player's cash is above the start cash only if their up bet won.
        bool upWon = other.Cash > game.Server.Settings.StartCash;
        // Slot 0 is down: the second round then has one down bettor with 5,000 and nobody on up.
        GameRun.Send(peer, new MBS2_Request { Slot = 0, CashBet = 5000 });

        game.Click("btnTrenDuoi");

        Assert.Equal("#2", Text("textSession"));
        // Entered after the first second of round two, so 30-something seconds remain.
        Assert.Matches(@"^00:00:3\d$", Text("place/textTimeCountDown"));
        Assert.Equal("5,000", Text("textTotalCoinDown"));
        Assert.Equal("1", Text("textUserNumberDown"));
        Assert.Equal("0", Text("textTotalCoinUp"));
        Assert.Equal("0", Text("textUserNumberUp"));
        Assert.Equal(upWon ? "Tài" : "Xỉu", Text("tfLayoutHistories/" + (upWon ? "upRed" : "downRed") + "(Clone)/Text"));
    }

    [Fact]
    public void ABetWithChipsOrAllInShowsOnItsSideAndLeavesTheCash()
    {
        GameRun game = AtTrenDuoi();

        game.Click("btnBetUp");
        game.Click("chip(Clone)#3");
        // Chip 3 plus chip 4 gives 6,000, so chip 4 is 5,000. Chips stack as a pending amount
        // until Agree.
        game.Click("chip(Clone)#4");
        Assert.Equal("6,000", Text("textUserCoinUp"));
        game.Click("btnAgree");

        Assert.Equal("6,000", Text("textUserCoinBetedUp"));
        Assert.Equal("6,000", Text("textTotalCoinUp"));
        Assert.Equal("0", Text("textUserCoinUp"));
        Assert.Equal(44000, game.Player.Cash);
        // The lobby's cash label uses dots as separators, while the game's labels use commas.
        Assert.Equal("44.000", Text("HomeScript/txtCash"));
        game.Run(3f);
        // The bettor count updates only after a delay, hence the 3 s run.
        Assert.Equal("1", Text("textUserNumberUp"));

        game.Click("btnBetDown");
        // All-in stakes the whole 44,000 that is left.
        game.Click("btnAllIn");
        Assert.Equal("44,000", Text("textUserCoinDown"));
        game.Click("btnAgree");
        Assert.Equal("44,000", Text("textUserCoinBetedDown"));
        Assert.Equal(0, game.Player.Cash);
        Assert.Equal(0, ClientConfig.UserInfo.CASH);
    }

    [Fact]
    public void ABetOnAnOwnBetShownInThousandsAddsToIt()
    {
        GameRun game = AtTrenDuoi(2000000);

        game.Click("btnBetUp");
        // Chip 8 is 1,000,000, shown as "1,000K"; adding 1,000 with chip 3 gives "1,001K".
        game.Click("chip(Clone)#8");
        game.Click("btnAgree");
        Assert.Equal("1,000K", Text("textUserCoinBetedUp"));
        game.Click("chip(Clone)#3");
        game.Click("btnAgree");
        Assert.Equal("1,001K", Text("textUserCoinBetedUp"));
        Assert.Equal("1,001K", Text("textTotalCoinUp"));
    }

    [Fact]
    public void AgreeAsksForASideThenAnAmountThenEnoughCash()
    {
        GameRun game = AtTrenDuoi(1000);

        game.Click("btnAgree");
        Assert.Equal("Vui lòng chọn một cửa.", Text("toast/textMsg"));

        game.Click("btnBetUp");
        game.Click("btnAgree");
        Assert.Equal("Bạn cần chọn mức cược.", Text("toast/textMsg"));

        // Switching side drops the other side's amount; Cancel forgets the side.
        game.Click("chip(Clone)#3");
        // Choosing the other side resets the pending amount on up to 0.
        game.Click("btnBetDown");
        Assert.Equal("0", Text("textUserCoinUp"));
        game.Click("btnCancel");
        game.Click("btnAgree");
        Assert.Equal("Vui lòng chọn một cửa.", Text("toast/textMsg"));

        game.Click("btnBetDown");
        // Chip 5 is more than the 1,000 cash, so Agree ends in the balance message and then the
        // top-up popup.
        game.Click("chip(Clone)#5");
        game.Click("btnAgree");
        Assert.True(game.Shows("Số dư không đủ, vui lòng nạp thêm."));
        game.Click("btnOk");
        Assert.True(game.Shows("ChargingBoxPopup/container/BtnClose: [button]"));
        Assert.Equal(1000, game.Player.Cash);
    }

    [Fact]
    public void ABetAfterTheCountdownIsRefusedWithTheServersMessage()
    {
        GameRun game = AtTrenDuoi();
        game.Click("btnBetUp");
        game.Click("chip(Clone)#3");
        // The chip is picked while betting is still open; the bet is sent only after the screen
        // shows the message that ends betting.
        RunUntil(() => game.Shows("Trả tiền cân kèo."));

        game.Click("btnAgree");

        Assert.Equal("Đã hết thời gian đặt cược, vui lòng chờ phiên sau.", Text("toast/textMsg"));
        // The refused amount is cleared, and no cash was taken.
        Assert.Equal("0", Text("textUserCoinUp"));
        Assert.Equal(50000, game.Player.Cash);
    }

    [Fact]
    public void TheRoundEndsWithTheDiceTheWinnerThePayAndTheMiniIndicator()
    {
        GameRun game = AtTrenDuoi();
        BetBothSides(game);
        Assert.Equal(48500, game.Player.Cash);

        RunUntil(() => Text("imgNumber/textNumber") != null);

        int sum = int.Parse(Text("imgNumber/textNumber"));
        // A sum of 11 or more is up.
        bool up = sum >= 11;
        // Each die's sprite is named like "sprDices[3]"; splitting on the brackets gives "3",
        // which is zero-based, so the face is 4. The three faces must add up to the shown sum.
        int dice = Enumerable.Range(0, 3).Sum(i => int.Parse(Place("tfResultDices").GetChild(i).GetComponent<Image>().sprite.name.Split('[', ']')[1]) + 1);
        Assert.Equal(sum, dice);
        Assert.Equal(up, Place("imgUp").GetComponent<Animator>().enabled);
        Assert.Equal(!up, Place("imgDown").GetComponent<Animator>().enabled);
        // Up pays 2,000 on the 1,000 up stake, down pays 1,000 on the 500 down stake; the losing
        // stake is gone.
        Assert.Equal(up ? "+2,000" : "+1,000", Text("textWinCashEffect"));
        Assert.Equal(48500 + (up ? 2000 : 1000), game.Player.Cash);
        Assert.Equal(up ? "50.500" : "49.500", Text("HomeScript/txtCash"));
        Assert.Equal(up ? "Tài" : "Xỉu", Text("tfLayoutHistories/" + (up ? "upRed" : "downRed") + "(Clone)/Text"));

        game.Click("btnClose");
        // Closing hides the full game; only the mini button is left, showing the last winner and
        // later the new round's timer.
        Assert.Null(Text("textSession"));
        Assert.Equal(up ? "Tài" : "Xỉu", Text("inMiniButton/" + (up ? "imgWinUp" : "imgWinDown") + "/Text"));
        RunUntil(() => Text("inMiniButton/imgTime/textTime") != null);
        // The mini timer reads 30 to 49 s once the next round is running.
        Assert.Matches(@"^00:00:[34]\d$", Text("inMiniButton/imgTime/textTime"));
    }

    [Fact]
    public void ARoundSettledWhileTheGameIsHiddenPaysAtOnce()
    {
        GameRun game = AtTrenDuoi();
        BetBothSides(game);
        game.Click("btnClose");

        // The mini timer disappears when betting ends; half a second later the round is expected
        // to be paid.
        RunUntil(() => Text("inMiniButton/imgTime/textTime") == null);
        game.Run(0.5f);

        // Which side won is read from whichever winner label the mini button shows.
        bool up = Text("inMiniButton/imgWinUp/Text") != null;
        Assert.Equal(48500 + (up ? 2000 : 1000), ClientConfig.UserInfo.CASH);
        Assert.Equal(up ? "50.500" : "49.500", Text("HomeScript/txtCash"));
    }

    [Fact]
    public void PeekKeepsTheResultUnderTheBowlUntilItIsDraggedAway()
    {
        GameRun game = AtTrenDuoi();
        // Peek mode is switched on before betting, so the result stays under the bowl.
        game.Click("btnNan");
        BetBothSides(game);
        RunUntil(() => Text("imgTextTime/textTimeLeftNewTurn") != null);
        game.Run(1f);

        // Under the bowl the sum, the history entry and the payout are all held back; cash still
        // shows 48,500.
        Assert.Null(Text("imgNumber/textNumber"));
        Assert.False(game.Shows("tfLayoutHistories/"));
        Assert.Equal("48.500", Text("HomeScript/txtCash"));

        // One 100-pixel drag is not enough to open the bowl; a second one is.
        Assert.Null(EngineScreen.Drag("bowl", 100, 0));
        Assert.Null(Text("imgNumber/textNumber"));

        Assert.Null(EngineScreen.Drag("bowl", 100, 0));
        bool up = int.Parse(Text("imgNumber/textNumber")) >= 11;
        // Dragging the bowl away pays out and adds to history at once.
        Assert.Equal(up ? "+2,000" : "+1,000", Text("textWinCashEffect"));
        Assert.Equal(up ? "50.500" : "49.500", Text("HomeScript/txtCash"));
        Assert.True(game.Shows("tfLayoutHistories/" + (up ? "upRed" : "downRed")));
    }

    [Fact]
    public void AnUnopenedBowlOpensItselfFiveSecondsBeforeTheNextRound()
    {
        GameRun game = AtTrenDuoi();
        game.Click("btnNan");
        // Wait until six seconds before the next round; the bowl is still closed.
        RunUntil(() => Text("imgTextTime/textTimeLeftNewTurn") == "00:00:06");
        Assert.Null(Text("imgNumber/textNumber"));

        game.Run(1f);

        // At five seconds left the bowl opens on its own and the history row gains the result.
        Assert.Equal("00:00:05", Text("imgTextTime/textTimeLeftNewTurn"));
        Assert.NotNull(Text("imgNumber/textNumber"));
        Assert.True(game.Shows("tfLayoutHistories/"));
    }

    [Fact]
    public void ChatShowsOwnAndOtherPlayersMessages()
    {
        GameRun game = AtTrenDuoi();
        // The nickname is what other players see in front of this account's messages.
        game.Server.CreateAccount("player02", Password).Nickname = "Người chơi 2";
        ServerPeer peer = game.OtherDevice("player02", Password);
        game.Click("btnChat");

        // A message of only spaces is not sent and adds no chat line.
        game.Type("ifMsg", "   ");
        Assert.False(game.Shows("tfLayoutListChat/i:"));

        game.Type("ifMsg", " Xin chào ");
        // Surrounding spaces are trimmed before the message is shown under the sender's nickname.
        Assert.True(game.Shows("tfLayoutListChat/i:0: \"[Người chơi 1]: Xin chào\""));
        GameRun.Send(peer, new MSG0_Request { Type = 0, Message = "Chào bạn" });
        // The other player's message arrives over the connection within the 3 s run.
        game.Run(3f);

        Assert.True(game.Shows("\"[Người chơi 1]: Xin chào\""));
        Assert.True(game.Shows("\"[Người chơi 2]: Chào bạn\""));
    }

    [Fact]
    public void TheChatShowsTheServersErrorOnceTheSessionIsLost()
    {
        GameRun game = AtTrenDuoi();
        game.Click("btnChat");
        // The password changed elsewhere, so the login after a lost connection fails.
        game.Player.Password = "changed1";
        game.Player.Session = string.Empty;

        game.Server.Drop();
        // Ten seconds leave time for the reconnect attempt and its failure.
        game.Run(10f);

        Assert.False(ClientConfig.UserInfo.IS_LOGGED_IN);
        Assert.Equal("Bạn chưa đăng nhập.", Text("dialog/txtMessage"));
    }

    [Fact]
    public void ALoginOnAnotherDeviceClosesTheGame()
    {
        GameRun game = AtTrenDuoi();

        // A second login with the same account pushes this client out.
        game.OtherDevice("player01", Password);
        game.Run(1f);

        Assert.Equal("Tài khoản của bạn vừa đăng nhập trên thiết bị khác.", Text("dialog/txtMessage"));
        // The game's inGame view is gone once the dialog shows.
        Assert.False(game.Shows("inGame/"));
    }

    [Fact]
    public void HistoryGuideTrendAndHonourBoardThenCloseAndReopen()
    {
        GameRun game = AtTrenDuoi();
        BetBothSides(game);
        RunUntil(() => Text("imgNumber/textNumber") != null);
        int sum = int.Parse(Text("imgNumber/textNumber"));
        bool up = sum >= 11;
        // Win amounts as the history and the honour board format them, with a comma.
        string win = up ? "2,000" : "1,000";

        game.Click("btnHistory");
        Assert.Equal("#1", Text("popupHistory/container/listContent/itemTemplate(Clone)/textSession"));
        // High and low are the 1,000 up and 500 down bets placed by BetBothSides.
        Assert.Equal("1,000", Text("itemTemplate(Clone)/textBetHight"));
        Assert.Equal("500", Text("itemTemplate(Clone)/textBetLow"));
        Assert.Equal(sum + " Điểm " + (up ? "Tài" : "Xỉu"), Text("itemTemplate(Clone)/textResult"));
        Assert.Equal(win, Text("itemTemplate(Clone)/textWin"));
        game.Click("popupHistory/container/btnClose");

        game.Click("btnGuide");
        Assert.True(game.Shows("popupGuide/container/btnClose: [button]"));
        game.Click("popupGuide/container/btnClose");

        game.Click("btnSoiCau");
        Assert.Equal(up ? "1" : "0", Text("popupSoiCau/container/textCountUp"));
        Assert.Equal(up ? "0" : "1", Text("popupSoiCau/container/textCountDown"));
        // With one round played, the trend holds a single column reading T or X.
        Assert.Equal(up ? "T" : "X", Text("tfLayoutColumns/columnTemplate(Clone)"));
        game.Click("popupSoiCau/container/btnClose");

        game.Click("btnVinhDanh");
        // The player's own nickname tops the honour board with this round's win.
        Assert.Equal("Người chơi 1", Text("popupVinhDanh/container/listContent/itemTemplate(Clone)/textAccount"));
        Assert.Equal(win, Text("popupVinhDanh/container/listContent/itemTemplate(Clone)/textWin"));
        Assert.Equal(up ? "Tài" : "Xỉu", Text("popupVinhDanh/container/listContent/itemTemplate(Clone)/textDesc"));
        game.Click("popupVinhDanh/container/btnClose");

        game.Click("btnClose");
        Assert.False(game.Shows("inGame/btnBetUp"));
        Assert.True(game.Shows("inMiniButton/"));
        game.Click("btnTrenDuoi");
        // Reopening shows the same session, and the mini button is hidden again.
        Assert.Equal("#1", Text("textSession"));
        Assert.False(game.Shows("inMiniButton/"));
    }

    [Fact]
    public void TheRowShowsTheNewest15ResultsAndTheTrendAllOfThem()
    {
        GameRun game = InLobby();
        // Sixteen rounds of 55 s each.
        game.Run(16 * 55f);

        game.Click("btnTrenDuoi");
        // Each history dot becomes T for Tài, otherwise X.
        string[] row = game.Screen.Where(l => l.Contains("tfLayoutHistories/")).Select(l => Value(l) == "Tài" ? "T" : "X").ToArray();
        game.Click("btnSoiCau");
        // The screen shows a column's line breaks as "\n".
        string[] trend = game.Screen.Where(l => l.Contains("tfLayoutColumns/")).SelectMany(l => Value(l).Split(new[] { "\\n" }, StringSplitOptions.None)).ToArray();

        Assert.Equal(15, row.Length);
        Assert.Equal(16, trend.Length);
        // The row shows the newest 15 results, while the trend holds all 16; dropping the trend's
        // first (oldest) entry gives the row.
        Assert.Equal(trend.Skip(1), row);
        Assert.Equal(trend.Count(side => side == "T").ToString(), Text("textCountUp"));
        Assert.Equal(trend.Count(side => side == "X").ToString(), Text("textCountDown"));
    }
}
