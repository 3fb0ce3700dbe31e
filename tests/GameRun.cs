using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AppConfig;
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
}
