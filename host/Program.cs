// The start: it does Unity's part and no more. It names each scene's root behaviours and the
// counts of the serialized lists the scenes would hold, plugs the game-server stand-in into
// the Photon stand-in, loads the splash scene and runs the typed commands of a player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AppConfig;
using ExitGames.Client.Photon;
using GameServer;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The scene table and the server, as a build of the game would have them.
    /// </summary>
    public static void Setup(Server server)
    {
        Scenes.Add();
        PhotonPeer.Listen(ServerConfig.GAMESERVER_HOST, server.Accept);
    }

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Server server = new Server();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--latest-version")
            {
                server.Settings.LatestVersion = args[i + 1];
            }
            else if (args[i] == "--min-version")
            {
                server.Settings.MinVersion = args[i + 1];
            }
            else if (args[i] == "--jackpot-event")
            {
                server.Settings.JackpotEvent = args[i + 1];
            }
        }
        Setup(server);
        Engine.LoadScene(Scenes.SPLASH_SCENE);
        Engine.Run(1f);
        List<string> screen = Show(new List<string>(), true);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string error = null;
            float seconds = 1f;
            // What a script throws is logged and the game goes on, as Unity's event system does.
            try
            {
                switch (words[0])
                {
                    case "look": Show(new List<string>(), true); continue;
                    case "quit": return;
                    case "click": error = EngineScreen.Click(Arg(words, 1)); break;
                    case "type": error = EngineScreen.Type(Arg(words, 1), Arg(words, 2)); break;
                    case "pick": error = EngineScreen.Pick(Arg(words, 1), int.Parse(Arg(words, 2, "0"))); break;
                    case "drag":
                        string[] delta = Arg(words, 2, "0 0").Split(' ');
                        error = EngineScreen.Drag(Arg(words, 1), float.Parse(delta[0]), float.Parse(delta.Length > 1 ? delta[1] : "0"));
                        break;
                    case "call": error = EngineScreen.Call(Arg(words, 1)); break;
                    case "drop": server.Drop(); break;
                    case "wait": seconds = float.Parse(Arg(words, 1, "1")); break;
                    default: error = "unknown command: " + words[0]; break;
                }
            }
            catch (Exception exception)
            {
                error = exception.ToString();
            }
            if (error != null)
            {
                Console.WriteLine(error);
            }
            Engine.Run(seconds);
            screen = Show(screen, false);
        }
    }

    private static string Arg(string[] words, int index, string fallback = "")
    {
        return index < words.Length ? words[index] : fallback;
    }

    /// <summary>
    /// Prints the whole screen, or only what changed since the last one.
    /// </summary>
    private static List<string> Show(List<string> before, bool all)
    {
        List<string> now = EngineScreen.Lines();
        Console.WriteLine("== " + Engine.ActiveScene + " ==");
        foreach (string gone in before.Except(now))
        {
            Console.WriteLine("- " + gone);
        }
        foreach (string shown in all ? now : now.Except(before))
        {
            Console.WriteLine((all ? "  " : "+ ") + shown);
        }
        return now;
    }
}
