// Stands in for TextMeshPro: the text graphic, its font asset and its style options.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
    }

    public enum FontStyles
    {
        Normal,
        Bold
    }

    public enum TextAlignmentOptions
    {
        Left
    }

    public class TMP_Text : Graphic
    {
        public string text { get; set; }

        public TMP_FontAsset font { get; set; }

        public float fontSize { get; set; }

        public FontStyles fontStyle { get; set; }

        public TextAlignmentOptions alignment { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
