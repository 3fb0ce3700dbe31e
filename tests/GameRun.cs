using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AppConfig;
using ExitGames.Client.Photon;
using GameProtocol;
using GameProtocol.ATH;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the start runs it: the engine, the scenes, the server stand-in and a
/// player acting on the screen. Standard output is kept so what the game logs can be checked.
/// </summary>
public class GameRun
{
    public readonly Server Server = new Server();
    private readonly StringWriter output = new StringWriter();

    public GameRun(Action<ServerSettings> settings = null)
    {
        Engine.Reset();
        typeof(Network.Network).GetField("peer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ClientConfig.UserInfo.ClearUserInfo();
        ClientConfig.Sound.ENABLE = ClientConfig.Sound.ENABLE_BGSOUND = true;
        ClientConfig.Sound.PLAYING.Clear();
        if (settings != null)
        {
            settings(Server.Settings);
        }
        Console.SetOut(output);
        Program.Setup(Server);
        Engine.LoadScene(Scenes.SPLASH_SCENE);
        Engine.Run(1f);
    }

    public string Log
    {
        get { return output.ToString(); }
    }

    /// <summary>
    /// The last OTP the server stand-in wrote out.
    /// </summary>
    public string Otp
    {
        get { return System.Text.RegularExpressions.Regex.Matches(Log, @"\[server\] OTP sent to \d+: (\d+)").Last().Groups[1].Value; }
    }

    /// <summary>
    /// The last captcha the server stand-in wrote out.
    /// </summary>
    public string Captcha
    {
        get { return System.Text.RegularExpressions.Regex.Matches(Log, @"\[server\] captcha: (\d+)").Last().Groups[1].Value; }
    }

    public List<string> Screen
    {
        get { return EngineScreen.Lines(); }
    }

    public bool Shows(string text)
    {
        return Screen.Any(line => line.Contains(text));
    }

    public void Run(float seconds)
    {
        Engine.Run(seconds);
    }

    public void Click(string name)
    {
        Assert.Null(EngineScreen.Click(name));
        Engine.Run(1f);
    }

    public void Type(string name, string text)
    {
        Assert.Null(EngineScreen.Type(name, text));
        Engine.Run(0.1f);
    }

    public void Pick(string name, int entry)
    {
        Assert.Null(EngineScreen.Pick(name, entry));
        Engine.Run(0.1f);
    }

    /// <summary>
    /// The account the player logs in with.
    /// </summary>
    public Account Player
    {
        get { return Server.Accounts.First(account => account.Username == "player01"); }
    }

    /// <summary>
    /// A player with a nickname ("player01", "secret1") logs in through the login form and
    /// reaches the lobby; setUp gives the account what it holds before the login.
    /// </summary>
    public Account LogIn(Action<Account> setUp = null)
    {
        Account account = Server.CreateAccount("player01", "secret1");
        account.Nickname = "Người chơi 1";
        if (setUp != null)
        {
            setUp(account);
        }
        Click("btnOpenLogin");
        Type("_loginScript/inputUsername", "player01");
        Type("_loginScript/inputPassword", "secret1");
        Click("_loginScript/btnLogin");
        Run(2f);
        return account;
    }

    /// <summary>
    /// A player logged in from the login form, in the lobby, with a popup opened by the lobby
    /// button (none: the lobby only).
    /// </summary>
    public static GameRun Open(string lobbyButton, long cash = 50000, string phone = "")
    {
        GameRun game = new GameRun();
        game.LogIn(account =>
        {
            account.Nickname = "NguoiChoi1";
            account.Cash = cash;
            account.Phone = phone;
        });
        if (lobbyButton != null)
        {
            game.Click(lobbyButton);
        }
        return game;
    }

    /// <summary>
    /// Another device on the same server: a connection of its own that logs in; what the server
    /// sends it is lost.
    /// </summary>
    public ServerPeer OtherDevice(string username, string password)
    {
        return Send(Server.Accept(), new ATH0_Request { Username = username, Password = password });
    }

    public static ServerPeer Send(ServerPeer peer, BaseRequest request)
    {
        peer.OnOperationRequest(new OperationRequest { OperationCode = 1, Parameters = request.ToParameters() });
        return peer;
    }
}
