// Stand-in for UnityEngine (Unity engine): Font, CharacterInfo and the text layout enums; glyphs get a fixed advance.
using System;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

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

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }

    public enum TextClipping
    {
        Overflow = 0,
        Clip = 1
    }

    public enum ImagePosition
    {
        ImageLeft = 0,
        ImageAbove = 1,
        ImageOnly = 2,
        TextOnly = 3
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance;
        public int glyphWidth;
        public int glyphHeight;
        public int bearing;
        public int minY;
        public int maxY;
        public int minX;
        public int maxX;
        public Vector2 uvBottomLeft;
        public Vector2 uvBottomRight;
        public Vector2 uvTopRight;
        public Vector2 uvTopLeft;
    }

    public sealed class Font : Object
    {
        public static event Action<Font> textureRebuilt;

        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
        public bool dynamic { get { return true; } }
        public int ascent { get { return fontSize; } }
        public int fontSize { get; set; } = 16;
        public int lineHeight { get { return fontSize + fontSize / 6; } }
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            Font f = new Font(fontname);
            f.fontSize = size;
            return f;
        }

        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size)
        {
            Font f = new Font(fontnames != null && fontnames.Length > 0 ? fontnames[0] : "");
            f.fontNames = fontnames ?? new string[0];
            f.fontSize = size;
            return f;
        }

        public static string[] GetOSInstalledFontNames() { return new string[0]; }

        /// <summary>
        /// Every character counts as present here; Unity answers from the font's own glyphs.
        /// </summary>
        public bool HasCharacter(char c) { return true; }

        public void RequestCharactersInTexture(string characters)
        {
        }

        public void RequestCharactersInTexture(string characters, int size)
        {
        }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }

        // A fixed-pitch glyph: half the size wide for narrow characters, the full size for wide ones.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            // Always succeeds with a made-up glyph, so size 16 gives 'A' a width of (16+1)/2 = 8
            // and a size of 0 falls back to fontSize; Unity returns false until the character has
            // been requested into the font texture.
            int s = size > 0 ? size : fontSize;
            int w = ch < 0x2E80 ? (s + 1) / 2 : s;
            info = new CharacterInfo();
            info.index = ch;
            info.size = s;
            info.style = style;
            info.advance = w;
            info.glyphWidth = w;
            info.glyphHeight = s;
            info.minX = 0;
            info.maxX = w;
            info.minY = 0;
            info.maxY = s;
            return true;
        }
    }
}
