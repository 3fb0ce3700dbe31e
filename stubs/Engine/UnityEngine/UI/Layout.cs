// Stand-in for Unity's UI layout (UnityEngine.UI): ScrollRect's scroll position and
// GridLayoutGroup's spacing, kept as values; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public Vector2 normalizedPosition { get; set; }

        public float verticalNormalizedPosition
        {
            get { return normalizedPosition.y; }
            set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
        }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 spacing { get; set; }
    }
}
