/*
 * Tests that drive the Tài Xỉu table end to end through a GameRun harness: log in, open the table
 * from the lobby, click buttons, advance game time, then assert on the rendered screen lines, the
 * table's view components, the account's cash and the server's state. AtTable must come first in
 * each test, because the other helpers read the scene through the TaiXiuViewScript.Instance
 * singleton it brings up. LoadDice swaps the server's random source for queued dice, so it has to
 * run before the round rolls; the tests call it right after reaching the table. RunUntil and
 * RunToResult advance time in 0.1 s steps until a text appears, and RunToResult then parses the
 * dice back out of the screen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AppConfig;
using ExitGames.Client.Photon;
using GameProtocol.BSF;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using View.GamePlay.TaiXiu;
using Xunit;

public class TaiXiuTests
{
    /// <summary>
    /// Path prefix of the door views on screen; tests append "[index]/txtTotal" or
    /// "[index]/txtmybet" to read a single door.
    /// </summary>
    private const string Doors = "doorBettingManager/DoorBettings";
    /// <summary>
    /// Seat 0 holds the player's own info; Seat1 is the next player who sits down.
    /// </summary>
    private const string Seat0 = "Players[0]/Info/bgInfo/";
    private const string Seat1 = "Players[1]/Info/bgInfo/";

    /// <summary>
    /// The dice the server rolls next, then its own random numbers again.
    /// </summary>
    private class LoadedDice : System.Random
    {
        /// <summary>
        /// Consumed in FIFO order, so the faces come out in the order they were passed.
        /// </summary>
        private readonly Queue<int> faces;

        public LoadedDice(params int[] faces)
        {
            this.faces = new Queue<int>(faces);
        }

        public override int Next(int minValue, int maxValue)
        {
            // Only a call for the exact range 1 to 7 (one die face, 1–6) takes a queued face; any
            // other range, or an empty queue, falls through to the base generator. With
            // LoadedDice(2, 2, 5) the first three die rolls are 2, 2, 5 and the fourth is random
            // again.
            return minValue == 1 && maxValue == 7 && faces.Count > 0 ? faces.Dequeue() : base.Next(minValue, maxValue);
        }
    }

    /// <summary>
    /// Logs player01 in through the login form and opens the table from the lobby's game list;
    /// the server's first round takes bets for its first 20 s, and this takes about 6.
    /// </summary>
    private static GameRun AtTable(out Account account, float inLobby = 0f)
    {
        GameRun game = new GameRun();
        account = game.LogIn();
        // Game seconds spent in the lobby before the table is opened; a larger value joins the
        // server's round later in its timeline.
        game.Run(inLobby);
        game.Click("btnGameBSF");
        Assert.Equal("TAIXIU_SCENE", Engine.ActiveScene);
        return game;
    }

    private static void LoadDice(GameRun game, params int[] faces)
    {
        // GetField with no binding flags finds only a public field, so Server must expose Random
        // publicly for this to work. Replacing it affects only rolls made after this call.
        typeof(Server).GetField("Random").SetValue(game.Server, new LoadedDice(faces));
    }

    /// <summary>
    /// Runs until the screen shows the text, at most a round; false if it never does.
    /// </summary>
    private static bool RunUntil(GameRun game, string text)
    {
        // At most 400 steps of 0.1 s, which is 40 s of game time; the loop stops as soon as the
        // text shows.
        for (int i = 0; i < 400 && !game.Shows(text); i++)
        {
            game.Run(0.1f);
        }
        // Checked once more so that text appearing on the final step still counts.
        return game.Shows(text);
    }

    /// <summary>
    /// Runs until the result opens on the table: the dice as the screen shows them.
    /// </summary>
    private static int[] RunToResult(GameRun game)
    {
        Assert.True(RunUntil(game, "txtResult: "));
        // The screen lines are joined so that one regex can search them all; each die is a single
        // digit before " = ". For "txtResult: \"2 - 2 - 5 = 9 Xỉu\"" the groups are 2, 2 and 5.
        Match shown = Regex.Match(string.Join("\n", game.Screen), "txtResult: \"(\\d) - (\\d) - (\\d) = ");
        // Groups 1 to 3 are the three dice; group 0, the whole match, is skipped.
        return new[] { 1, 2, 3 }.Select(i => int.Parse(shown.Groups[i].Value)).ToArray();
    }

    /// <summary>
    /// Another player on a connection of their own, logged in; what the server sends it is lost.
    /// </summary>
    private static ServerPeer OtherPlayer(GameRun game, string username)
    {
        game.Server.CreateAccount(username, "secret2");
        // Logs in with the password just created, so both calls must use the same one.
        return game.OtherDevice(username, "secret2");
    }

    private static DoorBettingView Door(int index)
    {
        return TaiXiuViewScript.Instance.GetComponentInChildren<DoorBettingManager>().GetDoorBetByPos(index);
    }

    private static IEnumerable<int> LitDoors()
    {
        // Indices 0 to 28 cover the doors the tests use. A door counts as lit when its own
        // "Effect" child is active; activeSelf ignores the state of its parents.
        return Enumerable.Range(0, 29).Where(i => Door(i).transform.Find("Effect").gameObject.activeSelf);
    }

    private static ChipPlayerInfo[] ChipsOnTable()
    {
        // Without includeInactive, Unity returns only chips on active objects, so hidden or pooled
        // chips are not counted.
        return TaiXiuViewScript.Instance.GetComponentsInChildren<ChipPlayerInfo>();
    }

    [Fact]
    public void EnteringShowsTheSeatTheCountdownAndTheRecentResults()
    {
        // Twenty seconds in the lobby means the table opens after the first round's betting time,
        // so the countdown already reads 0.
        GameRun game = AtTable(out Account account, 20f);

        // The first round has its result: the table shows it and the strip holds it.
        Assert.True(game.Shows(Seat0 + "txtUserName: \"player01\""));
        Assert.True(game.Shows(Seat0 + "txtMoney: \"50.000\""));
        Assert.True(game.Shows("txtSession: \"#1\""));
        Assert.True(game.Shows("countTime: \"0\""));
        int[] dices = RunToResult(game);
        Assert.Empty(LitDoors());
        // The strip is expected to hold exactly one result item; its images show the dice in roll
        // order, e.g. 2, 2, 5 gives sprDices[2], sprDices[2], sprDices[5].
        Image[] strip = TaiXiuViewScript.Instance.GetComponentsInChildren<ItemHistoryResult>().Single().GetComponentsInChildren<Image>();
        Assert.Equal(dices.Select(d => "sprDices[" + d + "]"), strip.Select(image => image.sprite.name));

        // Its close button slides it away and the strip button brings it back.
        game.Click("historyResultView/Background/btnClose");
        Assert.False(game.Shows("historyResultView/Background/btnClose"));
        // Closing removes the result item itself, not just its close button.
        Assert.Empty(TaiXiuViewScript.Instance.GetComponentsInChildren<ItemHistoryResult>());
        game.Click("btnResultHistory");
        Assert.Single(TaiXiuViewScript.Instance.GetComponentsInChildren<ItemHistoryResult>());

        // The next round counts down its betting time.
        Assert.True(RunUntil(game, "Bắt đầu đặt cược"));
        Assert.True(game.Shows("txtSession: \"#2\""));
        Assert.False(game.Shows("txtResult"));
        // A two-digit countdown starting with 1 means 10 to 19 s of betting are left.
        Assert.Contains(game.Screen, line => Regex.IsMatch(line, "countTime: \"1\\d\""));
    }

    [Fact]
    public void ABetPutsTheChipOnTheDoorAndShowsTheTotalAndTheOwnBet()
    {
        GameRun game = AtTable(out Account account);

        // Chip 2 is worth 5,000 here: two clicks take the cash from 50,000 to 40,000.
        game.Click("btnChips[2]");
        game.Click("DoorBettings[22]");
        game.Click("DoorBettings[22]");

        Assert.Equal(40000, account.Cash);
        // Both the server account and the client's cached cash drop together.
        Assert.Equal(40000, ClientConfig.UserInfo.CASH);
        Assert.True(game.Shows(Doors + "[22]/txtTotal: \"10K\""));
        Assert.True(game.Shows(Doors + "[22]/txtmybet: \"10K\""));
        Assert.True(game.Shows(Seat0 + "txtMoney: \"40.000\""));
        Assert.Equal(new[] { "player01", "player01" }, Door(22).listChipInDoor.Select(chip => chip.OWNER));
        // Each chip is reparented under its door, which the payout test later relies on when it
        // moves chips to the dealer.
        Assert.All(Door(22).listChipInDoor, chip => Assert.Equal(Door(22).transform, chip.transform.parent));
    }

    [Fact]
    public void ABetIsRefusedOnTooLittleCashAndOutsideTheBettingTime()
    {
        GameRun game = AtTable(out Account account);
        // Chip 5 is worth more than the 50,000 shown, so the client refuses before sending
        // anything.
        game.Click("btnChips[5]");
        game.Click("DoorBettings[5]");
        Assert.True(game.Shows("Số tiền không đủ để đặt cược. Vui lòng nạp thêm tiền!"));
        game.Click("btnOk");

        // Cash spent elsewhere: the game still shows more, the server refuses.
        account.Cash = 500;
        game.Click("btnChips[1]");
        game.Click("DoorBettings[5]");
        Assert.True(game.Shows("Số dư không đủ, vui lòng nạp thêm."));
        game.Click("btnOk");
        Assert.Equal(500, account.Cash);
        // A refused bet leaves no own-bet label on the door.
        Assert.False(game.Shows(Doors + "[5]/txtmybet"));

        account.Cash = 50000;
        Assert.True(RunUntil(game, "Dừng đặt cược"));
        // The chip chosen earlier is still selected; this click comes after betting has stopped.
        game.Click("DoorBettings[5]");
        Assert.True(game.Shows("Chưa đến thời gian đặt cược."));
        Assert.Equal(50000, account.Cash);
    }

    [Fact]
    public void TheRoundShakesOpensLightsTheWinnersGathersAndPays()
    {
        GameRun game = AtTable(out Account account);
        LoadDice(game, 2, 2, 5);
        // Chip 3 is 10,000: four bets take 50,000 down to 10,000.
        game.Click("btnChips[3]");
        foreach (int door in new[] { 20, 22, 1, 11 })
        {
            game.Click("DoorBettings[" + door + "]");
        }
        Assert.Equal(10000, account.Cash);
        ClientConfig.Sound.PLAYING.Clear();

        Assert.True(RunUntil(game, "Dừng đặt cược"));
        // The shake sound starts within a second of betting stopping.
        game.Run(1f);
        Assert.Contains(ClientConfig.Sound.SoundId.TaiXiu_shake, ClientConfig.Sound.PLAYING);

        Assert.Equal(new[] { 2, 2, 5 }, RunToResult(game));
        Assert.True(game.Shows("txtResult: \"2 - 2 - 5 = 9 Xỉu\""));
        Assert.Contains(ClientConfig.Sound.SoundId.TaiXiu_OpenBowl, ClientConfig.Sound.PLAYING);
        // Small, the double 2 on single 2, the single 5 and total 9 win; big loses.
        Assert.Equal(new[] { 1, 4, 11, 20 }, LitDoors());

        // The losing chip goes to the dealer, the dealer pays onto each winning bet, and the
        // chips go to the winner's seat.
        game.Run(1.6f);
        // Door 22 (big) loses on a total of 9, so its only chip ends up under the Dealer object
        // and its total label disappears.
        Assert.Equal("Dealer", Door(22).listChipInDoor.Single().transform.parent.name);
        Assert.False(game.Shows(Doors + "[22]/txtTotal"));
        game.Run(1.2f);
        // Each winning bet holds two own chips, the stake and the dealer's payout; lit door 4 has
        // no bet and is not counted.
        Assert.Equal(new[] { 2, 2, 2 }, new[] { 1, 11, 20 }.Select(d => Door(d).listChipInDoor.Count(chip => chip.OWNER == "player01")));
        game.Run(0.5f);
        // Three winning doors with two chips each gives six chips at the seat.
        Assert.Equal(6, TaiXiuViewScript.Instance.GetPlayer("player01").GetComponentsInChildren<ChipPlayerInfo>().Length);

        game.Run(1f);
        // 10,000 left after betting, plus 20,000 on small at 1:1, 30,000 on single 2 rolled twice,
        // and 70,000 on total 9 at 1:6, gives 130,000; the 120,000 paid back is the shown win.
        Assert.Equal(130000, account.Cash);
        Assert.Equal(130000, ClientConfig.UserInfo.CASH);
        Assert.True(game.Shows(Seat0 + "txtMoney: \"130.000\""));
        Assert.True(game.Shows("Thắng 120.000"));
        game.Run(1f);
        // One second later every chip has left the table.
        Assert.Empty(ChipsOnTable());
    }

    [Fact]
    public void ATripleLosesSmallAndBigAndPaysTheTripleDoors()
    {
        GameRun game = AtTable(out Account account);
        LoadDice(game, 3, 3, 3);
        // Chip 1 is 1,000, so the seven bets cost 7,000.
        game.Click("btnChips[1]");
        foreach (int door in new[] { 2, 11, 20, 21, 22, 23, 25 })
        {
            game.Click("DoorBettings[" + door + "]");
        }

        // Used only to wait for the result; the dice are checked through the result text.
        RunToResult(game);
        Assert.True(game.Shows("txtResult: \"3 - 3 - 3 = 9 Tam 3\""));
        // Doors 20, 22 and 23 are not lit, so small and big lose on a triple.
        Assert.Equal(new[] { 2, 11, 21, 25 }, LitDoors());
        // Single 3 thrice 1:3, total 9 1:6, any triple 1:24, triple 3 1:150, each with the stake.
        Assert.Equal(50000 - 7000 + 4000 + 7000 + 25000 + 151000, account.Cash);
    }

    [Fact]
    public void TheHistoryListsTheRoundsAndThePlayersOwnBets()
    {
        GameRun game = AtTable(out Account account);
        // A total of 1 + 1 + 2 = 4 wins the total-4 door 6, where the two 1,000 chips are placed.
        LoadDice(game, 1, 1, 2);
        game.Click("btnChips[1]");
        game.Click("DoorBettings[6]");
        game.Click("DoorBettings[6]");
        RunToResult(game);

        game.Click("btnHistory");
        string row = "Content/startupPools[2].prefab(Clone)/";
        Assert.True(game.Shows(row + "txtSession: \"#1\""));
        // The history row lists every winning door, the double with its payout ratio first.
        Assert.True(game.Shows(row + "txtDoorWin[0]: \"Bộ Đôi 1 - 1:2\""));
        Assert.True(game.Shows(row + "txtDoorWin[1]: \"Đơn 2\""));
        Assert.True(game.Shows(row + "txtDoorWin[2]: \"Tổng 4\""));
        Assert.True(game.Shows(row + "txtDoorWin[3]: \"Xỉu\""));

        game.Click("btnDetail");
        string mine = "PopupDetail/content/itemMyBet(Clone)/";
        Assert.True(game.Shows(mine + "txtSession: \"#1\""));
        Assert.True(game.Shows(mine + "txtDoor[0]: \"Tổng 4\""));
        Assert.True(game.Shows(mine + "txtMoneyBet[0]: \"2000\""));
        Assert.True(game.Shows(mine + "txtResult: \"100.000\""));
        // The own-bet item shows the round's dice in roll order.
        Assert.Equal(new[] { "sprDices[1]", "sprDices[1]", "sprDices[2]" },
            TaiXiuViewScript.Instance.GetComponentInChildren<ItemTaiXiuHistoryMyBet>().GetComponentsInChildren<Image>().Select(image => image.sprite.name));

        game.Click("PopupDetail/btnClose");
        Assert.False(game.Shows(mine));
        game.Click("Popup/background/btnClose");
        Assert.False(game.Shows(row));
        game.Click("btnHistory");
        // Reopening the history fills it again without duplicating the row.
        Assert.Single(game.Screen, line => line.Contains(row + "txtSession"));
    }

    [Fact]
    public void BackLeavesTheTableForTheLobbyWithTheCashLeft()
    {
        GameRun game = AtTable(out Account account);
        game.Click("btnChips[3]");
        game.Click("DoorBettings[22]");

        game.Click("btnBack");
        Assert.Equal("HOME_SCENE", Engine.ActiveScene);
        // The lobby shows the cash left after the 10,000 bet.
        Assert.True(game.Shows("HomeScript/txtCash: \"40.000\""));
        // Reads the server's private list of connections at the table; it being empty means
        // leaving removed the player from it.
        Assert.Empty((IList<Connection>)typeof(Server).GetField("taiXiuTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Server));
    }

    [Fact]
    public void OthersAtTheTableTakeSeatsBetAndChat()
    {
        GameRun game = AtTable(out Account account);
        ServerPeer other = OtherPlayer(game, "player02");
        // This request seats the other player, who takes seat 1.
        GameRun.Send(other, new BSF0_Request());
        game.Run(0.2f);
        Assert.True(game.Shows(Seat1 + "txtUserName: \"player02\""));
        Assert.True(game.Shows(Seat1 + "txtMoney: \"50.000\""));

        GameRun.Send(other, new BSF1_Request { Slot = 22, CashBet = 10000 });
        game.Run(0.2f);
        Assert.True(game.Shows(Seat1 + "txtMoney: \"40.000\""));
        Assert.True(game.Shows(Doors + "[22]/txtTotal: \"10K\""));
        // Another player's bet raises the total but never shows as the player's own bet.
        Assert.False(game.Shows(Doors + "[22]/txtmybet"));
        game.Click("btnChips[2]");
        game.Click("DoorBettings[22]");
        Assert.True(game.Shows(Doors + "[22]/txtTotal: \"15K\""));
        Assert.True(game.Shows(Doors + "[22]/txtmybet: \"5K\""));
        // Chips are listed in the order the bets were placed.
        Assert.Equal(new[] { "player02", "player01" }, Door(22).listChipInDoor.Select(chip => chip.OWNER));

        // A message shows in its sender's bubble for 3 s.
        GameRun.Send(other, new BSF9_Request { Message = "chào cả bàn" });
        game.Type("inputChat", "chào bạn");
        game.Click("btnChat");
        Assert.True(game.Shows("Players[1]/Chat/Text: \"chào cả bàn\""));
        Assert.True(game.Shows("Players[0]/Chat/Text: \"chào bạn\""));
        game.Run(2.5f);
        // By now the other player's bubble has cleared.
        Assert.False(game.Shows("Players[1]/Chat/Text"));

        // This request takes the other player out of seat 1.
        GameRun.Send(other, new BSF6_Request());
        game.Run(0.2f);
        Assert.False(game.Shows(Seat1 + "txtUserName"));
    }

    [Fact]
    public void AReconnectSeatsThePlayerAgainWithTheBetsOfTheRound()
    {
        GameRun game = AtTable(out Account account);
        game.Click("btnChips[3]");
        game.Click("DoorBettings[22]");

        // The connection drops; in 4 s the client reconnects and the own bet of the running round
        // is shown again.
        game.Server.Drop();
        game.Run(4f);
        Assert.True(game.Shows(Doors + "[22]/txtmybet: \"10K\""));
        game.Click("DoorBettings[22]");
        Assert.True(game.Shows(Doors + "[22]/txtmybet: \"20K\""));
        Assert.True(game.Shows(Doors + "[22]/txtTotal: \"20K\""));
        // Both 10,000 bets, the one before the drop and the one after, came off the 50,000.
        Assert.Equal(30000, account.Cash);
    }
}
