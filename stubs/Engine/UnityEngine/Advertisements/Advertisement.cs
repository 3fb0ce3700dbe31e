// Stand-in for Unity Ads (UnityEngine.Advertisements, an ad service not on this machine): the
// default placements are always filled, and a shown video plays to its end on the game clock
// (VideoLength seconds of game time), then reports Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public const float VideoLength = 15f;

        private static Action<ShowResult> playingCallback;
        private static float playingEnd;

        /// <summary>
        /// The placements of a Unity Ads project by default; none is ready while a video plays.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return playingCallback == null && (placementId == "video" || placementId == "rewardedVideo");
        }

        // The game shows a placement only right after IsReady said yes, with a result callback.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("Unity Ads: playing video '" + placementId + "' (" + VideoLength + " s)");
            playingCallback = showOptions.resultCallback;
            playingEnd = Time.time + VideoLength;
            Engine.Updating += Play;
        }

        // The game clock starts again at 0 when the engine is reset, which ends the video unseen.
        private static void Play()
        {
            if (Time.time < playingEnd - VideoLength || Time.time >= playingEnd)
            {
                Engine.Updating -= Play;
                Action<ShowResult> callback = playingCallback;
                playingCallback = null;
                if (Time.time >= playingEnd)
                {
                    Console.WriteLine("Unity Ads: video finished");
                    callback(ShowResult.Finished);
                }
            }
        }
    }
}
