using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResourceTypeDisplay : MonoBehaviour
{

    public enum ResourceType { OIL, METAL, CURRENCY, SUPPLY }

    public Sprite[] resourceIcons;
    public TextMeshProUGUI resourceDisplay;
    public Image iconDisplay;

    public void display_resource (ResourceType resType, int resourceCtr)
    {
        iconDisplay.sprite = resourceIcons[(int)resType];
        resourceDisplay.text = resourceCtr.ToString();
    }

}
