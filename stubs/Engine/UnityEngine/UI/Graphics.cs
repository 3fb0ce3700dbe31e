// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic with a colour, Image with a sprite,
// Text with its string. Nothing is drawn; EngineScreen reads them to list what a person sees.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color currentColor = Color.white;

        public virtual Color color
        {
            get { return currentColor; }
            set { currentColor = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        // Unity sizes the rect to the sprite's pixels; sprites are blank here, so the size stays.
        public void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        private string currentText = string.Empty;

        public virtual string text
        {
            get { return currentText; }
            set { currentText = value ?? string.Empty; }
        }
    }
}
