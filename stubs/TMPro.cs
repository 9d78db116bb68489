// Stand-in for TextMeshPro (TMPro): text components holding their text and size; preferredHeight is lines × font size.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
        public float fontSize = 36;

        public float preferredHeight
        {
            get { return string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length * fontSize; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
