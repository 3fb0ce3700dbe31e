// Stand-in for UnityEngine (the Unity engine is not on this machine): WWW. There is no network: a
// request is done one frame after it is made, with no error and a blank texture; its text is the
// file's for a file:// address, as Unity reads those, and empty for any other.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        private readonly int startFrame;

        private readonly string url;

        private Texture2D blank;

        public WWW(string url)
        {
            this.url = url;
            startFrame = Engine.frameCount;
        }

        public bool isDone
        {
            get { return Engine.frameCount > startFrame; }
        }

        public string error
        {
            get { return null; }
        }

        public string text
        {
            get { return url.StartsWith("file://", StringComparison.Ordinal) ? File.ReadAllText(new Uri(url).LocalPath) : ""; }
        }

        public Texture2D texture
        {
            get
            {
                if (blank == null)
                {
                    blank = new Texture2D(url, 100, 100);
                }
                return blank;
            }
        }

        // Nothing to release: there is no download behind a request here.
        public void Dispose()
        {
        }
    }
}
