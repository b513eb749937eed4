// Stand-in for TextMeshPro (TMPro): TMP_Text, TextMeshProUGUI and TMP_FontAsset holding their values; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public float fontSize { get; } = 36f;
        public TMP_FontAsset font { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
