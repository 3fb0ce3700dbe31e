/*
 * Checks the lobby after a form login: the header and game buttons, logging out and registering as
 * a guest, losing the session or the network, Facebook login, server pushes, the settings popup,
 * the outside links and the floating mini-game button. Each test starts a fresh GameRun, logs
 * player01 in and asserts the lobby scene before acting. Besides screen lines, the tests read
 * static client state: ClientConfig.UserInfo and, by reflection, the Network class's private
 * listeners table. Outside calls are checked through the lines they write to the captured standard
 * output.
 */
using System.Collections.Generic;
using System.Reflection;
using AppConfig;
using BrareVo.Home;
using GameProtocol.ACC;
using GameServer;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    private static GameRun InLobby(out Account account)
    {
        // Default server settings are used, so cash and events are those the server starts with.
        GameRun game = new GameRun();
        account = game.LogIn();
        Assert.Equal("HOME_SCENE", Engine.ActiveScene);
        return game;
    }

    [Fact]
    public void TheLobbyShowsThePlayerTheGamesAndTheEvents()
    {
        Account account;
        GameRun game = InLobby(out account);

        Assert.True(game.Shows("txtDisplayName: \"Người chơi 1\""));
        Assert.True(game.Shows("txtCash: \"50.000\""));
        Assert.True(game.Shows("txtVip: \"VIP 0\""));
        // Each game in the server settings must have its button on screen and the same blinds in
        // ButtonMiniGameScript.DicGameConfig under its GameId.
        foreach (GameProtocol.ATH.GameConfig config in game.Server.Settings.Games)
        {
            Assert.True(game.Shows("btnGame" + config.GameId + ": [button]"));
            Assert.Equal(config.Blinds, ButtonMiniGameScript.DicGameConfig[config.GameId].Blinds);
        }
        // The event view shows the first configured event's title, and btnNext dismisses the view.
        Assert.True(game.Shows("EventViewScript/txtTitle: \"" + game.Server.Settings.Events[0].Title + "\""));
        game.Click("btnNext");
        Assert.False(game.Shows("EventViewScript/txtTitle"));
    }

    [Fact]
    public void AGuestIsSentToTheLoginFormAndCanRegisterFromTheLobby()
    {
        Account account;
        GameRun game = InLobby(out account);
        game.Click("btnLogout");
        Assert.False(ClientConfig.UserInfo.IS_LOGGED_IN);
        Assert.False(game.Shows("txtDisplayName"));
        // listeners is a private static map from a code to a queue of waiting callbacks. After
        // logout the ATH2 queue must be empty, so no callback is left waiting on that code.
        Dictionary<string, Queue<Listener.DataListener>> waiting = (Dictionary<string, Queue<Listener.DataListener>>)typeof(Network.Network)
            .GetField("listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Empty(waiting["ATH2"]);

        // A guest who opens the inbox is sent to the login form instead. From there the register
        // form is filled, with the captcha read from the server's log line.
        game.Click("btnInbox");
        Assert.True(game.Shows("HomeScript/_loginScript/inputUsername"));

        game.Click("btnRegister");
        game.Type("_registerScript/inputUsername", "newplayer");
        game.Type("_registerScript/inputPassword", "secret2");
        game.Type("_registerScript/inputConfirmPassword", "secret2");
        game.Type("_registerScript/inputCaptcha", game.Captcha);
        game.Click("_registerScript/btnSignUp");
        game.Run(1f);
        Assert.True(ClientConfig.UserInfo.IS_LOGGED_IN);
        Assert.Equal("newplayer", ClientConfig.UserInfo.UNAME);
        // The new account is taken to DOG_RACING_SCENE to choose a nickname, and once it is
        // submitted the header shows that nickname.
        Assert.Equal("DOG_RACING_SCENE", Engine.ActiveScene);
        game.Type("inputNickname", "NguoiMoi1");
        game.Click("btnSubmit");
        game.Run(1f);
        Assert.True(game.Shows("txtDisplayName: \"NguoiMoi1\""));
    }

    [Fact]
    public void ALostSessionClearsTheHeader()
    {
        Account account;
        GameRun game = InLobby(out account);
        // The password and session are changed on the server before the drop, so after
        // reconnecting the client cannot log back in with what it holds. Four seconds later the
        // header is cleared.
        account.Password = "changed1";
        account.Session = "another";
        game.Server.Drop();
        game.Run(4f);
        Assert.False(ClientConfig.UserInfo.IS_LOGGED_IN);
        Assert.False(game.Shows("txtDisplayName"));
        Assert.False(game.Shows("txtCash"));
    }

    [Fact]
    public void TheLobbyShowsTheLostNetworkAndRetriesUntilTheServerIsBack()
    {
        Account account;
        GameRun game = InLobby(out account);
        // With a null handler nothing accepts connections on the host. After the drop, the loading
        // indicator shows within 0.2 s and is gone after 10 s while still offline. Once
        // game.Server.Accept handles the host again, 8 s are enough to reconnect and show the
        // header again.
        ExitGames.Client.Photon.PhotonPeer.Listen(ServerConfig.GAMESERVER_HOST, null);
        game.Server.Drop();
        game.Run(0.2f);
        Assert.True(game.Shows("Đang tải..."));
        game.Run(10f);
        Assert.False(game.Shows("Đang tải..."));

        ExitGames.Client.Photon.PhotonPeer.Listen(ServerConfig.GAMESERVER_HOST, game.Server.Accept);
        game.Run(8f);
        Assert.True(Network.Network.IsNetworkConnected());
        Assert.True(game.Shows("txtDisplayName: \"Người chơi 1\""));
    }

    [Fact]
    public void FacebookLoginFromTheLobby()
    {
        Account account;
        GameRun game = InLobby(out account);
        game.Click("btnLogout");

        // Facebook login right after logout fills the header with the Facebook account's name.
        game.Click("btnLoginFB");
        game.Run(1f);

        Assert.True(game.Shows("txtDisplayName: \"Người chơi Facebook\""));
    }

    [Fact]
    public void PushesReachTheLobby()
    {
        Account account;
        GameRun game = InLobby(out account);

        game.Server.Broadcast("Người chơi 2 thắng 1.000.000");
        game.Run(1f);
        Assert.True(game.Shows("txtBroadcast: \"Người chơi 2 thắng 1.000.000\""));

        account.Cash += 20000;
        // The ACC5 push carries the account's new cash total: 50,000 + 20,000 = 70,000. The header
        // shows it, along with the message in a popup that btnOk must close before the next step.
        game.Server.Push(account, "ACC5", new ACC5_Push { Cash = account.Cash, Message = "Bạn nhận được 20.000 từ daily1." });
        game.Run(1f);
        Assert.True(game.Shows("txtCash: \"70.000\""));
        Assert.True(game.Shows("Bạn nhận được 20.000 từ daily1."));
        game.Click("btnOk");

        // A login on another device logs this client out and clears the header.
        game.OtherDevice("player01", "secret1");
        game.Run(1f);
        Assert.True(game.Shows("Tài khoản của bạn vừa đăng nhập trên thiết bị khác."));
        Assert.False(ClientConfig.UserInfo.IS_LOGGED_IN);
        Assert.False(game.Shows("txtDisplayName"));
    }

    [Fact]
    public void SettingsOpenAndCloseAgainAndToggleTheSound()
    {
        Account account;
        GameRun game = InLobby(out account);
        game.Click("btnNext");
        // Opening and closing twice checks that the popup can be shown again after btnBgHide hides
        // it.
        for (int i = 0; i < 2; i++)
        {
            game.Click("btnMenu");
            Assert.True(game.Shows("SettingController/container/btnSound"));
            game.Click("btnBgHide");
            Assert.False(game.Shows("SettingController/container/btnSound"));
        }
        game.Click("btnMenu");
        // GameRun turns both sound flags on at start, so one click on each button turns its static
        // flag off and changes its label to off.
        game.Click("btnSound");
        Assert.False(ClientConfig.Sound.ENABLE);
        Assert.True(game.Shows("soundOffObj/Text: \"Âm thanh: tắt\""));
        game.Click("btnMusic");
        Assert.False(ClientConfig.Sound.ENABLE_BGSOUND);
        Assert.True(game.Shows("musicOffObj/Text: \"Nhạc: tắt\""));
        game.Click("btnPolicy");
        // The policy page goes to a web view, seen here only as the line it writes to standard
        // output.
        Assert.Contains("UniWebView shows " + game.Server.Settings.PolicyUrl, game.Log);
        game.Click("popupPolicy(Clone)/container/btnClose");
        Assert.False(game.Shows("popupPolicy(Clone)/container/btnClose"));
    }

    [Fact]
    public void HotlineFanpageWelvaToAndMoregame()
    {
        Account account;
        GameRun game = InLobby(out account);
        game.Click("LobbyButtonManager/btnPhoneSupport");
        game.Click("LobbyButtonManager/btnFanpage");
        Assert.Contains("OpenURL: tel://" + game.Server.Settings.Hotline, game.Log);
        Assert.Contains("OpenURL: " + game.Server.Settings.FanpageUrl, game.Log);
        game.Click("LobbyButtonManager/btnWelvaTo");
        game.Click("WelvaToPopup/container/btnWelvaTo");
        Assert.Contains("window.open('" + game.Server.Settings.WelvaToUrl + "'", game.Log);
        game.Click("btnDeSau");
        Assert.False(game.Shows("WelvaToPopup/container/btnWelvaTo"));
        // Moregame.onlcick is called directly by name. The store link it opens names one of the
        // two package ids in the pattern.
        Assert.Null(EngineScreen.Call("Moregame.onlcick"));
        Assert.Matches("OpenURL: market://details\\?id=com\\.game\\.(dominoes|fishing)", game.Log);
    }

    [Fact]
    public void NoWelvaToButtonWithoutItsAddress()
    {
        // An empty WelvaTo address in the settings keeps the lobby from showing its button.
        GameRun game = new GameRun(settings => settings.WelvaToUrl = string.Empty);
        game.LogIn();
        Assert.False(game.Shows("btnWelvaTo"));
    }

    [Fact]
    public void TheFloatingButtonDragsOpensThePanelAndTheMiniGames()
    {
        Account account;
        GameRun game = InLobby(out account);
        // The drag must return null, meaning it succeeded, before the panel is opened. The mini
        // poker game then opens inside the lobby with its own spin button.
        Assert.Null(EngineScreen.Drag("ButtonMiniGameScript/btnButton", 300, 100));
        game.Run(1f);
        game.Click("btnPanel");

        game.Click("ButtonMiniGameScript/btnMiniPoker");
        game.Run(1f);
        Assert.True(game.Shows("MiniPoker/inGame/btnSpin: [button]"));
    }
}
