// Stand-in for Unity's UI (UnityEngine.UI): state only.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        /// <summary>
        /// Calls AddComponent on each get, where Unity returns the Graphic's existing
        /// RectTransform.
        /// </summary>
        public RectTransform rectTransform
        {
            get { return gameObject.AddComponent<RectTransform>(); }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Slider : Selectable
    {
        public float value;
    }
}
