using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AppConfig;
using ExitGames.Client.Photon;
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
        Engine.LoadScene(Program.SPLASH_SCENE);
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
    /// Another device of a player: a bare Photon peer that logs in.
    /// </summary>
    public static void OtherDeviceLogIn(string username, string password)
    {
        PhotonPeer peer = new PhotonPeer(new OtherDevice(), ConnectionProtocol.Udp);
        peer.Connect(ServerConfig.GAMESERVER_HOST, ServerConfig.APPLICATION_NAME);
        peer.Service();
        peer.OpCustom(1, new ATH0_Request { Username = username, Password = password }.ToParameters(), true);
        peer.Service();
    }

    private class OtherDevice : IPhotonPeerListener
    {
        public void DebugReturn(DebugLevel level, string message) { }
        public void OnOperationResponse(OperationResponse operationResponse) { }
        public void OnStatusChanged(StatusCode statusCode) { }
        public void OnEvent(EventData eventData) { }
    }
}
