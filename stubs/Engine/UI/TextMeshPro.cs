// Stand-in for TextMeshPro (TMPro): TMP_Text, TextMeshProUGUI, TextMeshPro and TMP_FontAsset holding their values; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Midline = 4610, Justified = 520, Flush = 544
    }
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }
    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public float fontSize { get; set; } = 36f;
        public TMP_FontAsset font { get; set; }
        public Material fontSharedMaterial { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public FontStyles fontStyle { get; set; }
        public bool enableAutoSizing { get; set; }
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public bool richText { get; set; } = true;
        public bool enableWordWrapping { get; set; } = true;
        public TextOverflowModes overflowMode { get; set; }
        public float characterSpacing { get; set; }
        public float lineSpacing { get; set; }
        public Color32 faceColor { get { return color; } set { color = value; } }
        public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
        public float preferredWidth { get { return m_text.Length * fontSize * 0.5f; } }
        public float preferredHeight { get { return fontSize * 1.2f; } }
        public void SetText(string sourceText) { text = sourceText; }
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
