// Stand-in for Unity's UnityEngine.TextMesh with TextAnchor and FontStyle (engine code, not available here): the text and its look, kept as state.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    // As Unity, a TextMesh is drawn by the MeshRenderer beside it.
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        private Font fontValue;
        private bool fontAssigned;

        public TextMesh()
        {
        }

        public string text { get; set; } = "";

        public Color color { get; set; } = Color.white;

        // A scene's text mesh has a font; a blank one gets the built-in Arial.
        public Font font
        {
            get
            {
                if (!fontAssigned && ReferenceEquals(fontValue, null))
                {
                    fontValue = new Font("Arial");
                }
                return fontValue;
            }
            set
            {
                fontValue = value;
                fontAssigned = true;
            }
        }

        public int fontSize { get; set; }

        public FontStyle fontStyle { get; set; }

        public float characterSize { get; set; } = 1f;

        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
    }
}
