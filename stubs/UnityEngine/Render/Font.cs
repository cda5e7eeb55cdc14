// Stand-in for Unity's UnityEngine.Font and CharacterInfo (engine code, not available here): plain glyph metrics, no font files.
namespace UnityEngine
{
    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;

        public int advance { get; set; }
    }

    public class Font : Object
    {
        // The size a font is drawn at when a text asks for size 0 (Unity: the font's own size).
        internal const int DefaultSize = 16;

        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        // Every character except line breaks is in the font; its advance is a plain 0.6 of the size, in pixels.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int drawSize = size > 0 ? size : DefaultSize;
            info = new CharacterInfo();
            info.index = ch;
            info.size = size;
            info.style = style;
            if (ch == '\n' || ch == '\r')
            {
                return false;
            }
            info.advance = System.Math.Max(1, (int)System.Math.Round(drawSize * 0.6));
            return true;
        }
    }
}
