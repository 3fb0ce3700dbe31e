// Stand-in for UnityEngine (the Unity engine is not on this machine): Rect.
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.height = height;
        }

        public float height { get; set; }
    }
}
