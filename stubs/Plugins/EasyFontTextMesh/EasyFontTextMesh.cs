// Stand-in for the asset-store "Easy Font" EasyFontTextMesh text component, written for this project.
// It holds the text and colours the game sets; nothing is drawn.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
    public string Text = "";
    public Color OutlineColor, FontColorTop, FontColorBottom;
}
