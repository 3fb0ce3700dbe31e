// Stand-in for UnityEngine (the Unity engine is not on this machine): Sprite and Texture2D, blank
// placeholders (missing art is blank).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite(texture == null ? "sprite" : texture.name);
        }
    }

    public sealed class Texture2D : Object
    {
        public Texture2D(int width, int height) : this("", width, height)
        {
        }

        internal Texture2D(string name, int width, int height)
        {
            this.name = name;
            this.width = width;
            this.height = height;
        }

        public int width { get; }

        public int height { get; }
    }
}
