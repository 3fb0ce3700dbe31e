/*
 * Drives the lobby's popups from end to end through GameRun: the admin chat, the inbox, the lucky
 * wheel, and what happens to them when the same account logs in on another device. Each test
 * builds a fresh GameRun with one extra event in the server settings and a chosen spin count, logs
 * player01 in, then clicks and types by screen path. It checks the rendered screen lines, the
 * account the server holds and a few scene objects. Wheel results are fixed by rewriting the
 * server's WheelWeights so that only one slot can be drawn.
 */
using System.Linq;
using AppConfig;
using BrareVo.Home.Wheel;
using GameProtocol.EVN;
using GameServer;
using UnityEngine;
using Xunit;

public class LobbyPopupTests
{
    private static GameRun InLobby(out Account account, int spins = 3)
    {
        // The event is added before the run starts, so the inbox's event tab lists it next to the
        // other event the inbox test expects. The spins value becomes the account's TotalSpin
        // before login. The scene check stops the test early if the login did not reach the lobby.
        GameRun game = new GameRun(settings => settings.Events.Add(new Popup { Title = "Đua top tuần", Content = "Top 10 người thắng nhiều nhất tuần nhận quà." }));
        account = game.LogIn(player => player.TotalSpin = spins);
        Assert.Equal("HOME_SCENE", Engine.ActiveScene);
        return game;
    }

    /// <summary>
    /// The wheel lands on this slot only (the operators' weights).
    /// </summary>
    private static void OnlySlot(GameRun game, int slot)
    {
        // Every weight except the chosen slot's is set to zero, so the server's draw can only land
        // on that slot. The weights are changed in place on the running server, so this can be
        // called again between spins, as the free-spin test does.
        for (int i = 0; i < game.Server.WheelWeights.Length; i++)
        {
            game.Server.WheelWeights[i] = i == slot ? 1 : 0;
        }
    }


    [Fact]
    public void TheAdminChatShowsTheConversationAndTheMessageSent()
    {
        Account account;
        GameRun game = InLobby(out account);

        game.Click("btnChatAdmin");
        // Before anything is sent, the popup shows only the message input and no chat list.
        Assert.True(game.Shows("ChatAdminPopup/container/ifMsg: [input]"));
        Assert.False(game.Shows("tfLayoutListChat"));

        // The spaces around the message are deliberate. The expected lines show it trimmed, both
        // in the player's line and in the admin's quoted reply, and the input is emptied once the
        // message is sent.
        game.Type("ifMsg", "  Cho tôi hỏi về nạp thẻ ");
        game.Click("btnSend");
        Assert.Equal(new[]
        {
            "ChatInitializer/ChatAdminPopup/container/tfLayoutListChat/i:0: \"[Người chơi 1]: Cho tôi hỏi về nạp thẻ\"",
            "ChatInitializer/ChatAdminPopup/container/tfLayoutListChat/i:1: \"[Admin]: Chào Người chơi 1, chúng tôi đã nhận được tin nhắn \"Cho tôi hỏi về nạp thẻ\" của bạn và sẽ trả lời sớm nhất.\"",
        }, game.Screen.Where(line => line.Contains("tfLayoutListChat")));
        Assert.True(game.Shows("ifMsg: [input] \"\""));

        game.Click("btnClose");
        Assert.False(game.Shows("ChatAdminPopup"));
        // Reopening after close still lists the admin's reply, so the conversation outlives the
        // popup.
        game.Click("btnChatAdmin");
        Assert.True(game.Shows("tfLayoutListChat/i:1: \"[Admin]: Chào Người chơi 1"));
    }

    [Fact]
    public void TheInboxShowsCategoriesTitlesAMessageAndAnotherCategory()
    {
        Account account;
        GameRun game = InLobby(out account);

        game.Click("btnInbox");
        // Tab texts are the lines under headerTabParent that end in a quote, cut from their first
        // quote. The three category names are therefore compared in screen order.
        Assert.Equal(new[] { "\"Hệ thống\"", "\"Quà tặng\"", "\"Sự kiện\"" },
            game.Screen.Where(line => line.Contains("headerTabParent/") && line.EndsWith("\"")).Select(line => line.Substring(line.IndexOf('"'))));
        // With no tab clicked, the first category is open and its first message is shown in full,
        // addressed by the account's nickname.
        Assert.True(game.Shows("txtTitle: \"Chào mừng Người chơi 1\""));
        Assert.True(game.Shows("pnlRightContent: \"Chào mừng Người chơi 1 đến với cổng game. Chúc bạn chơi vui và may mắn!\""));

        // This tab lists the event added in InLobby first, and its content is shown at once.
        // Clicking the second entry swaps the right panel to the other event.
        game.Click("headerTabParent/startupPools[9].prefab(Clone)#3");
        Assert.Equal(new[] { "\"Đua top tuần\"", "\"Sự kiện nạp thẻ\"" },
            game.Screen.Where(line => line.Contains("pnlLeftContentParent/") && line.Contains("/txtTitle:")).Select(line => line.Substring(line.IndexOf('"'))));
        Assert.True(game.Shows("pnlRightContent: \"Top 10 người thắng nhiều nhất tuần nhận quà.\""));
        game.Click("pnlLeftContentParent/startupPools[8].prefab(Clone)#2");
        Assert.True(game.Shows("pnlRightContent: \"Nạp thẻ trong tuần nhận thêm 10% giá trị.\""));

        // This tab has no entries for this account, so neither the left list nor the right panel
        // is drawn.
        game.Click("headerTabParent/startupPools[9].prefab(Clone)#2");
        Assert.False(game.Shows("pnlLeftContentParent/"));
        Assert.False(game.Shows("pnlRightContent"));

        game.Click("prefab(Clone)/container/btnClose");
        Assert.False(game.Shows("headerTabParent"));
    }

    [Fact]
    public void TheWheelPaysCashUpdatesTheHeaderThenRefusesWithNoSpinLeftAndCloses()
    {
        Account account;
        GameRun game = InLobby(out account, 1);
        OnlySlot(game, 4);

        game.Click("btnLuckyWheel");
        // Slot labels come from the wheel's prize table: slot 4 reads 5,000 and slot 5 reads 20K.
        Assert.True(game.Shows("wheel/lstSlotItems[4]: \"5,000\""));
        Assert.True(game.Shows("wheel/lstSlotItems[5]: \"20K\""));
        Assert.True(game.Shows("spinCountTxt: \"1\""));

        game.Click("btnSpin");
        // The count drops as soon as the spin is answered, and the close button is hidden while
        // the wheel turns. Twelve seconds of engine time let the turn finish and the result popup
        // appear.
        Assert.True(game.Shows("spinCountTxt: \"0\""));
        Assert.False(game.Shows("btnCloseWheel"));
        game.Run(12f);
        Assert.True(game.Shows("txtMessage: \"Chúc mừng bạn đã nhận được 5.000 Kon\""));
        // Cash goes from 50,000 to 50,000 + 5,000 = 55,000, both in the header and on the server's
        // account.
        Assert.True(game.Shows("txtCash: \"55.000\""));
        Assert.Equal(55000, account.Cash);
        // The z angle is folded into the range 0 to 360 (C# % keeps the sign, hence the +360 and
        // the second %). For slot 4, (4 + 1) * 30 = 150, so the wheel must stop between 137 and
        // 160 degrees.
        float angle = (SpinWheelInitializer.Instance.GetComponentInChildren<SpinWheel>().wheel.eulerAngles.z % 360f + 360f) % 360f;
        Assert.InRange(angle, (4 + 1) * 30 - 13, (4 + 1) * 30 + 10);
        game.Click("btnOk");

        // With no spin left the spin button is gone. It stays gone after the wheel is reopened,
        // with the count showing 0.
        Assert.False(game.Shows("btnSpin"));

        game.Click("btnCloseWheel");
        Assert.False(game.Shows("PanelWheel"));
        Assert.False(SpinWheelInitializer.Instance.alertSpin.activeSelf);
        game.Click("btnLuckyWheel");
        Assert.True(game.Shows("spinCountTxt: \"0\""));
        Assert.False(game.Shows("btnSpin"));
    }

    [Fact]
    public void ACardWonGoesToTheInboxWithANoticeAndAFreeSpinGivesTheSpinBack()
    {
        Account account;
        GameRun game = InLobby(out account, 1);
        // Slot 3 gives the spin back: the count returns to 1 and no result message appears.
        OnlySlot(game, 3);
        game.Click("btnLuckyWheel");

        game.Click("btnSpin");
        game.Run(12f);
        Assert.True(game.Shows("spinCountTxt: \"1\""));
        Assert.False(game.Shows("txtMessage"));

        // Slot 5 is the 20K card. The new-mail notice shows as soon as the spin is answered,
        // before the wheel stops, and the result message follows once it stops. Cash stays at
        // 50,000 because the card goes to the inbox.
        OnlySlot(game, 5);
        game.Click("btnSpin");
        Assert.True(game.Shows("txtMessage: \"Bạn có thư mới: Thẻ cào 20K từ Vòng quay may mắn\""));
        game.Click("btnOk");
        game.Run(12f);
        Assert.True(game.Shows("txtMessage: \"Chúc mừng bạn đã nhận được thẻ cào 20.000.Vui lòng kiểm tra lại hòm thư.\""));
        Assert.Equal(50000, account.Cash);
        Assert.True(game.Shows("txtCash: \"50.000\""));
        game.Click("btnOk");
        game.Click("btnCloseWheel");

        game.Click("btnInbox");
        game.Click("headerTabParent/startupPools[9].prefab(Clone)#2");
        Assert.True(game.Shows("txtTitle: \"Thẻ cào 20K từ Vòng quay may mắn\""));
        // The verbatim pattern matches a literal backslash-n, as the screen line prints it,
        // between a 13-digit code and an 11-digit serial.
        Assert.Matches(@"Mã thẻ: \d{13}\\nSố seri: \d{11}", game.Screen.Single(line => line.Contains("pnlRightContent")));
    }

    [Fact]
    public void ALoginElsewhereClosesTheChatAndTheServerRefusesTheWheelLeftOpen()
    {
        Account account;
        GameRun game = InLobby(out account, 1);
        game.Click("btnChatAdmin");
        game.Click("btnLuckyWheel");

        // Logging the same account in over a second server connection makes this client show the
        // other-device notice and close the chat popup.
        game.OtherDevice("player01", "secret1");
        game.Run(1f);
        Assert.True(game.Shows("Tài khoản của bạn vừa đăng nhập trên thiết bị khác."));
        Assert.False(game.Shows("ChatAdminPopup"));
        game.Click("btnOk");

        // The wheel popup is still open, but the server answers the spin with a not-logged-in
        // message. The account keeps its one spin and the spin button stays usable.
        game.Click("btnSpin");
        Assert.True(game.Shows("txtMessage: \"Bạn chưa đăng nhập.\""));
        Assert.Equal(1, account.TotalSpin);
        Assert.True(game.Shows("btnSpin: [button]"));
    }
}
