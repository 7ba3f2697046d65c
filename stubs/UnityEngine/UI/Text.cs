// Stand-in for Unity's UnityEngine.UI.Text: holds the string and its settings; sizes come from the TextGenerator's estimate.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] bool m_RichText = true;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_AlignByGeometry;
        [SerializeField] bool m_BestFit;
        [SerializeField] int m_MinSize = 10;
        [SerializeField] int m_MaxSize = 40;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        TextGenerator m_TextCache, m_TextCacheForLayout;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value)) { if (string.IsNullOrEmpty(m_Text)) return; m_Text = ""; }
                else if (m_Text == value) return;
                else m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
        public Font font { get { return m_Font; } set { m_Font = value; SetAllDirty(); } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetAllDirty(); } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; SetAllDirty(); } }

        public TextGenerator cachedTextGeneratorForLayout { get { return m_TextCacheForLayout ?? (m_TextCacheForLayout = new TextGenerator()); } }

        public float pixelsPerUnit
        {
            get
            {
                var c = canvas;
                if (c == null) return 1f;
                if (font == null || font.dynamic) return c.scaleFactor;
                if (m_FontSize <= 0 || font.fontSize <= 0) return 1f;
                return font.fontSize / (float)m_FontSize;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            var s = new TextGenerationSettings();
            s.generationExtents = extents;
            // No font is loaded here, so the sizes are always handed on (Unity does so for dynamic fonts).
            s.fontSize = m_FontSize;
            s.resizeTextMinSize = m_MinSize;
            s.resizeTextMaxSize = m_MaxSize;
            s.textAnchor = m_Alignment;
            s.alignByGeometry = m_AlignByGeometry;
            s.scaleFactor = pixelsPerUnit;
            s.color = color;
            s.font = font;
            s.pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f);
            s.richText = m_RichText;
            s.lineSpacing = m_LineSpacing;
            s.fontStyle = m_FontStyle;
            s.resizeTextForBestFit = m_BestFit;
            s.updateBounds = false;
            s.horizontalOverflow = m_HorizontalOverflow;
            s.verticalOverflow = m_VerticalOverflow;
            return s;
        }

        public virtual float preferredWidth
        {
            get { return cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit; }
        }

        public virtual float preferredHeight
        {
            get
            {
                // Unity takes this width from GetPixelAdjustedRect, which can snap to whole pixels
                // on a pixel-perfect canvas; here the raw rect width is used, and 0 when there is
                // no RectTransform, so the wrapped height can differ slightly.
                var w = rectTransform != null ? rectTransform.rect.size.x : 0f;
                return cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(w, 0f))) / pixelsPerUnit;
            }
        }
    }
}
