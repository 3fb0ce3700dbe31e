// Stand-in for UnityEngine (the Unity engine is not on this machine): Application, SystemInfo,
// Screen, SleepTimeout and Time (a simulated clock advanced by Engine.Frame).
using System;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// This stub gives a fixed value, where Unity gives the bundle identifier of the built app.
        /// </summary>
        public static string identifier
        {
            get { return "com.game.client"; }
        }

        /// <summary>
        /// This stub only prints the address, where Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
            Console.WriteLine("Quit");
        }

        public static void ExternalEval(string script)
        {
            Console.WriteLine("ExternalEval: " + script);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return "standin-device-0001"; }
        }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;

        internal const int SystemSetting = -2;
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }

        public static float time
        {
            get { return (float)Engine.time; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)Engine.realtime; }
        }
    }
}
