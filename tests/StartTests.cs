/*
 * Checks startup through the simulated server: the scene reached, the flags and links stored from
 * its reply, and how the server's minimum and latest versions are handled. Each GameRun completes
 * the handshake while it is built, so its settings and the client version must be set before
 * construction.
 */
using AppConfig;
using UnityEngine;
using Utilities.Custom;
using Xunit;
using Keys = AppConfig.GameConfig.KeyDatadispatcher;

public class StartTests
{
    [Fact]
    public void StartSendsTheHandshakeStoresTheLinksAndOpensTheLoginScene()
    {
        // IsDistributor 0 turns agency off while exchange stays on.
        GameRun game = new GameRun(settings => settings.IsDistributor = 0);

        Assert.Equal("LOGIN_SCENE", Engine.ActiveScene);
        Assert.True(ClientConfig.UserInfo.IS_ACTIVE_EXCHANGE);
        Assert.False(ClientConfig.UserInfo.IS_ACTIVE_AGENCY);
        Assert.True(ClientConfig.UserInfo.IS_ACTIVE_WELVATO);
        Assert.Equal(game.Server.Settings.Hotline, DataDispatcher.Instance().GetExtra(Keys.HOME, Keys.HOTLINE));
        Assert.Equal(game.Server.Settings.FanpageUrl, DataDispatcher.Instance().GetExtra(Keys.HOME, Keys.FANPAGE_URL));
        Assert.Equal(game.Server.Settings.BundleUrl, DataDispatcher.Instance().GetExtra(Keys.HOME, Keys.BUNDLE_URL));
    }

    [Fact]
    public void AnOutdatedClientIsRefusedWithTheServersMessage()
    {
        // A minimum above the client's 1.0.0 stops startup at the splash scene.
        GameRun game = new GameRun(settings => settings.MinVersion = "1.1.0");

        Assert.True(game.Shows("Phiên bản 1.0.0 không còn được hỗ trợ"));
        Assert.Equal(Scenes.SPLASH_SCENE, Engine.ActiveScene);
    }

    [Fact]
    public void ANewerVersionIsOfferedAndCancelGoesOnToLogin()
    {
        GameRun game = new GameRun(settings => settings.LatestVersion = "1.0.1");
        Assert.True(game.Shows("Bạn có muốn tải bản cập nhật mới nhất 1.0.1?"));

        game.Click("btnOk");
        // Accepting opens the store page and stays on the splash scene.
        Assert.Contains("OpenURL: market://details?id=", game.Log);
        Assert.Equal(Scenes.SPLASH_SCENE, Engine.ActiveScene);

        game = new GameRun(settings => settings.LatestVersion = "1.0.1");
        game.Click("btnCancel");
        Assert.Equal("LOGIN_SCENE", Engine.ActiveScene);

        // Versions are compared part by part: 1.0.10 is newer than 1.0.9.
        ClientConfig.SoftWare.VERSION = "1.0.9";
        // The client version is static, so it is set before the run and put back right after, once
        // the handshake has read it.
        game = new GameRun(settings => settings.LatestVersion = "1.0.10");
        ClientConfig.SoftWare.VERSION = "1.0.0";
        Assert.True(game.Shows("Bạn có muốn tải bản cập nhật mới nhất 1.0.10?"));
    }
}
