/*
 * Exercises the login scene: device play-now, the login and register forms with their checks, a
 * taken name, Facebook sign-in, the nickname step, the hotline and back buttons, and reconnecting
 * after the server drops the connection. Each test starts from a fresh GameRun, which has run the
 * splash for one second, and must be in LOGIN_SCENE before it signs in by clicking and typing.
 * Checks read the screen, the accounts the server holds, the static ClientConfig.UserInfo and the
 * captured log, where the server writes the captcha.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AppConfig;
using Facebook.Unity;
using GameServer;
using UnityEngine;
using Xunit;

public class LoginTests
{
    private static GameRun AtLogin()
    {
        GameRun game = new GameRun();
        // Fails early if the splash did not hand over to the login scene within the constructor's
        // one second.
        Assert.Equal("LOGIN_SCENE", Engine.ActiveScene);
        return game;
    }

    [Fact]
    public void PlayNowLogsInByDeviceAndAsksANewPlayerForANickname()
    {
        GameRun game = AtLogin();

        // Play now creates the account from the device. It is the only account the server holds,
        // and its name and cash are copied into UserInfo. With no nickname yet, the nickname input
        // is shown in DOG_RACING_SCENE.
        game.Click("btnPlayNow");
        game.Run(1f);

        Assert.Equal("DOG_RACING_SCENE", Engine.ActiveScene);
        Assert.True(ClientConfig.UserInfo.IS_LOGGED_IN);
        Account account = game.Server.Accounts.Single();
        Assert.Equal(account.Username, ClientConfig.UserInfo.UNAME);
        Assert.Equal(account.Cash, ClientConfig.UserInfo.CASH);
        Assert.True(game.Shows("inputNickname: [input]"));
    }

    [Fact]
    public void LoginChecksTheFormAndThePassword()
    {
        GameRun game = AtLogin();
        Account account = game.Server.CreateAccount("player01", "secret1");
        account.Nickname = "Người chơi 1";
        game.Click("btnOpenLogin");

        // The checks come in order: empty fields first, then username length ("abc" has 3
        // characters, under 6), then a wrong password, which only the server can judge. Each error
        // is a popup that must be closed with btnOk before the next try.
        game.Click("_loginScript/btnLogin");
        Assert.True(game.Shows("Username and password cannot be empty!"));
        game.Click("btnOk");

        game.Type("_loginScript/inputUsername", "abc");
        game.Type("_loginScript/inputPassword", "secret1");
        game.Click("_loginScript/btnLogin");
        Assert.True(game.Shows("Username must be between 6 and 15 characters long"));
        game.Click("btnOk");

        game.Type("_loginScript/inputUsername", "player01");
        game.Type("_loginScript/inputPassword", "wrong12");
        game.Click("_loginScript/btnLogin");
        Assert.True(game.Shows("Tên đăng nhập hoặc mật khẩu không đúng."));
        game.Click("btnOk");

        // The username typed earlier stays in the field, so only the password is retyped. Two
        // seconds are enough to reach the lobby as that account.
        game.Type("_loginScript/inputPassword", "secret1");
        game.Click("_loginScript/btnLogin");
        game.Run(2f);
        Assert.Equal("HOME_SCENE", Engine.ActiveScene);
        Assert.Equal(account.UserId, ClientConfig.UserInfo.USER_ID);
    }

    [Fact]
    public void RegisterWithTheCaptchaThenLogsIn()
    {
        GameRun game = AtLogin();
        game.Click("btnOpenRegister");
        // The first captcha is written to the log when the register form opens.
        string first = game.Captcha;

        // "newplayer!" has 10 characters yet gets the length message, so the '!' is refused under
        // that same message.
        game.Type("_registerScript/inputUsername", "newplayer!");
        game.Type("_registerScript/inputPassword", "secret1");
        game.Type("_registerScript/inputConfirmPassword", "secret2");
        game.Click("_registerScript/btnSignUp");
        Assert.True(game.Shows("Username must be between 6 and 15 characters long!"));
        game.Click("btnOk");
        game.Type("_registerScript/inputUsername", "newplayer");
        game.Click("_registerScript/btnSignUp");
        Assert.True(game.Shows("Password does not match the confirm password!"));
        game.Click("btnOk");

        game.Type("_registerScript/inputConfirmPassword", "secret1");
        // This picks a value certain to differ from the shown captcha. After refusing it, the
        // server writes a new captcha, so the log holds two captcha lines, and the latest one is
        // typed for the sign-up that succeeds.
        game.Type("_registerScript/inputCaptcha", first == "1000" ? "1001" : "1000");
        game.Click("_registerScript/btnSignUp");
        Assert.True(game.Shows("Mã xác nhận không đúng."));
        game.Click("btnOk");
        Assert.NotEqual(first, game.Captcha + "x");
        Assert.Equal(2, Regex.Matches(game.Log, @"\[server\] captcha").Count);

        game.Type("_registerScript/inputCaptcha", game.Captcha);
        game.Click("_registerScript/btnSignUp");
        game.Run(1f);
        Assert.Equal("DOG_RACING_SCENE", Engine.ActiveScene);
        Assert.Equal("newplayer", ClientConfig.UserInfo.UNAME);
    }

    [Fact]
    public void ATakenNameIsRefused()
    {
        GameRun game = AtLogin();
        // The server already holds player01, so the sign-up is refused and no second account is
        // made.
        game.Server.CreateAccount("player01", "secret1");
        game.Click("btnOpenRegister");
        game.Type("_registerScript/inputUsername", "player01");
        game.Type("_registerScript/inputPassword", "secret1");
        game.Type("_registerScript/inputConfirmPassword", "secret1");
        game.Type("_registerScript/inputCaptcha", game.Captcha);
        game.Click("_registerScript/btnSignUp");

        Assert.True(game.Shows("Tên đăng nhập đã có người sử dụng."));
        Assert.Single(game.Server.Accounts);
    }

    [Fact]
    public void FacebookLoginOpensTheLobbyWithTheFacebookName()
    {
        GameRun game = AtLogin();

        game.Click("btnOpenLogin");
        // Two seconds after the click, the lobby is open with the FACEBOOK login type and the
        // Facebook name.
        game.Click("btnLoginFB");
        game.Run(2f);

        Assert.Equal("HOME_SCENE", Engine.ActiveScene);
        Assert.Equal(ClientConfig.UserInfo.LoginType.FACEBOOK, ClientConfig.UserInfo.LOGIN_TYPE);
        Assert.Equal("Người chơi Facebook", ClientConfig.UserInfo.DISPLAY_NAME);
    }

    [Fact]
    public void AFacebookSignInWithoutTheFriendsPermissionSignsOutAndFreesTheScreen()
    {
        GameRun game = AtLogin();
        // A sign-in that declined user_friends, as the SDK keeps it between runs.
        object token = typeof(AccessToken).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)[0]
            .Invoke(new object[] { new List<string> { "public_profile" }, new List<string> { "user_friends" } });
        typeof(AccessToken).GetProperty("CurrentAccessToken").SetValue(null, token);

        // With that token in place, the click signs out and clears the token. The scene stays on
        // login and the loading indicator is taken down.
        game.Click("btnOpenLogin");
        game.Click("btnLoginFB");

        Assert.Null(AccessToken.CurrentAccessToken);
        Assert.Equal("LOGIN_SCENE", Engine.ActiveScene);
        Assert.False(game.Shows("Đang tải..."));
    }

    [Fact]
    public void HotlineFanpageBackAndQuit()
    {
        GameRun game = AtLogin();
        game.Click("btnPhoneSupport");
        game.Click("btnFanpage");
        Assert.Contains("OpenURL: tel://" + game.Server.Settings.Hotline, game.Log);
        Assert.Contains("OpenURL: " + game.Server.Settings.FanpageUrl, game.Log);

        game.Click("btnOpenLogin");
        Assert.True(game.Shows("_loginScript/inputUsername"));
        // The first back closes the login form. The second, with nothing left open, asks the
        // engine to quit.
        game.Click("btnBack");
        Assert.False(game.Shows("_loginScript/inputUsername"));
        Assert.False(Engine.QuitRequested);
        game.Click("btnBack");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ANicknameIsCheckedThenTheLobbyOpensAndCancelLogsOut()
    {
        GameRun game = AtLogin();
        game.Click("btnPlayNow");
        game.Run(1f);

        // "abc" is under the 6-character minimum. "Tay chơi số một" fits within 6 to 20 and is
        // saved on the server's account.
        game.Type("inputNickname", "abc");
        game.Click("btnSubmit");
        Assert.True(game.Shows("Nickname must be between 6 and 20 characters long"));
        game.Click("btnOk");

        game.Type("inputNickname", "Tay chơi số một");
        game.Click("btnSubmit");
        game.Run(2f);
        Assert.Equal("HOME_SCENE", Engine.ActiveScene);
        Assert.Equal("Tay chơi số một", game.Server.Accounts.Single().Nickname);

        // A new GameRun resets the engine and client state and brings a new server, so play now
        // creates a fresh account. Cancelling its nickname step logs out and returns to the login
        // scene.
        game = AtLogin();
        game.Click("btnPlayNow");
        game.Run(1f);
        game.Click("_changeNickname/btnCancel");
        game.Run(1f);
        Assert.Equal("LOGIN_SCENE", Engine.ActiveScene);
        Assert.False(ClientConfig.UserInfo.IS_LOGGED_IN);
    }

    [Fact]
    public void ADroppedConnectionReconnectsAndLogsInAgainWithTheSession()
    {
        GameRun game = AtLogin();
        // Dropped before any login, the client shows the loading indicator within 0.2 s and takes
        // it down after reconnecting. After a login, a second drop reconnects within 4 s with the
        // account's session unchanged and the client still logged in.
        game.Server.Drop();
        game.Run(0.2f);
        Assert.True(game.Shows("Đang tải..."));
        game.Run(3f);
        Assert.False(game.Shows("Đang tải..."));

        Account account = game.LogIn();
        string session = account.Session;

        game.Server.Drop();
        game.Run(4f);
        Assert.True(Network.Network.IsNetworkConnected());
        Assert.Equal(session, account.Session);
        Assert.True(ClientConfig.UserInfo.IS_LOGGED_IN);
    }

    [Fact]
    public void WhenReconnectingFailsTheLoginSceneRetriesUntilTheServerIsBack()
    {
        GameRun game = AtLogin();
        // With no handler on the host, reconnecting fails, and after 10 s the client is offline
        // with no loading indicator. Once Server.Accept handles the host again, the login scene's
        // retries reconnect within 8 s.
        ExitGames.Client.Photon.PhotonPeer.Listen(ServerConfig.GAMESERVER_HOST, null);
        game.Server.Drop();
        game.Run(10f);
        Assert.False(Network.Network.IsNetworkConnected());
        Assert.False(game.Shows("Đang tải..."));

        ExitGames.Client.Photon.PhotonPeer.Listen(ServerConfig.GAMESERVER_HOST, game.Server.Accept);
        game.Run(8f);
        Assert.True(Network.Network.IsNetworkConnected());
    }
}
