// Stand-in for Unity's text machinery (Font, TextGenerator, TextGenerationSettings, UIVertex): glyphs get a fixed width per character class.
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;

        public static UIVertex simpleVert = new UIVertex
        {
            normal = Vector3.back,
            tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
        };
    }

    public sealed class Font : Object
    {
        public Font() { }

        public bool dynamic => true;
        public int fontSize => 16;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    public sealed class TextGenerator
    {
        static readonly Regex tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        public int characterCount { get; private set; }
        public int lineCount { get; private set; }

        // Half a font size for narrow (ASCII/half-width) characters, a whole one for the rest.
        static float CharWidth(char c, int fontSize)
        {
            bool narrow = c < 0x1100 || (c >= 0xFF61 && c <= 0xFF9F);
            return narrow ? fontSize * 0.5f : fontSize;
        }

        static float LineHeight(TextGenerationSettings s) => s.fontSize * (s.lineSpacing > 0f ? s.lineSpacing : 1f);

        static float Scale(TextGenerationSettings s) => s.scaleFactor > 0f ? s.scaleFactor : 1f;

        // Lays the text out in the settings' extents: the characters that fit, the lines they take, and the widest line.
        static float Layout(string str, TextGenerationSettings s, out int chars, out int lines)
        {
            string text = s.richText ? tags.Replace(str ?? "", "") : (str ?? "");
            float maxWidth = s.horizontalOverflow == HorizontalWrapMode.Wrap ? s.generationExtents.x : float.PositiveInfinity;
            float maxHeight = s.verticalOverflow == VerticalWrapMode.Truncate ? s.generationExtents.y : float.PositiveInfinity;
            float lh = LineHeight(s);
            float x = 0f, widest = 0f;
            chars = 0;
            lines = 1;
            if (lh > maxHeight) return 0f;
            foreach (char c in text)
            {
                float w = c == '\n' ? 0f : CharWidth(c, s.fontSize);
                if (c == '\n' || (x + w > maxWidth && x > 0f))
                {
                    if ((lines + 1) * lh > maxHeight) break;
                    lines++;
                    x = 0f;
                }
                chars++;
                x += w;
                if (x > widest) widest = x;
            }
            return widest * Scale(s);
        }

        /// <summary>
        /// Only counts the characters that fit and the lines they take; Unity also builds the
        /// vertex, character and line data used for drawing, none of which exists here, and this
        /// always returns true.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            Layout(str, settings, out int chars, out int lines);
            characterCount = chars;
            lineCount = lines;
            return true;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.horizontalOverflow = HorizontalWrapMode.Overflow;
            settings.verticalOverflow = VerticalWrapMode.Overflow;
            return Layout(str, settings, out _, out _);
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            settings.verticalOverflow = VerticalWrapMode.Overflow;
            Layout(str, settings, out _, out int lines);
            return lines * LineHeight(settings) * Scale(settings);
        }
    }
}
