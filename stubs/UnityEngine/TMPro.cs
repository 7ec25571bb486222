// Stand-in for TextMesh Pro (Unity package, namespace TMPro): text components holding their text.
// Written for this project.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public string text = "";
    }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
