// Stand-in for the Unity engine: fonts. No glyph is rendered; a character's advance is a plain
// estimate, half the font size for an ASCII character and the full size for any other.
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public struct CharacterInfo
    {
        public int advance { get; set; }
    }

    public class Font : Object
    {
        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            Font font = new Font();
            font.name = fontname;
            return font;
        }

        /// <summary>
        /// Nothing to put in a texture: every character's info is always at hand.
        /// </summary>
        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo();
            info.advance = Advance(ch, size);
            return true;
        }

        /// <summary>
        /// The width of text on one line at size.
        /// </summary>
        internal static float EstimateWidth(string text, int size)
        {
            float width = 0f;
            foreach (char c in text)
            {
                width += Advance(c, size);
            }
            return width;
        }

        private static int Advance(char c, int size)
        {
            return c < 128 ? (size + 1) / 2 : size;
        }
    }
}
