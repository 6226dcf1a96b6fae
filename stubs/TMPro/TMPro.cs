// Stand-in for the TextMeshPro package (TMPro): text components that keep the text and colour the scripts set and draw nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public float fontSize = 36f;

        public int maxVisibleCharacters = 99999;

        public void SetText(string value) => text = value;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
