// Stand-in for TextMeshPro (TMPro): text components that keep their settings; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    public class TMP_FontAsset : ScriptableObject { }

    public static class TMP_Settings
    {
        public static TMP_FontAsset defaultFontAsset;
    }

    public class TMP_Text : MonoBehaviour
    {
        public TMP_FontAsset font;
        public float fontSize;
        public TextAlignmentOptions alignment;
        public Color color;
        public string text;
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
