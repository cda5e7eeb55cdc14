// Stand-in for Unity's immediate-mode UnityEngine.GUI and GUIStyle (engine code, not available here): OnGUI is never called by the player,
// so controls draw nothing and report no clicks.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle()
        {
            name = "";
        }

        public GUIStyle(GUIStyle other)
        {
            name = other == null ? "" : other.name;
            fontSize = other == null ? 0 : other.fontSize;
        }

        public string name { get; set; }

        public int fontSize { get; set; }

        // As Unity: a style name stands for the skin's style of that name.
        public static implicit operator GUIStyle(string str)
        {
            GUIStyle style = new GUIStyle();
            style.name = str;
            return style;
        }
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return false;
        }

        public static bool RepeatButton(Rect position, string text)
        {
            return false;
        }

        public static void Box(Rect position, string text)
        {
        }

        public static string TextField(Rect position, string text)
        {
            // This returns the text unchanged, while Unity returns the user's edits.
            return text;
        }
    }
}
