/*
 * Shows a resource as an icon and a count, picking the sprite by the enum's integer value.
 */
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

    // The player's resource kinds (UserData order; BLUEPRINT is icon 4).
    public void display_resource (UserData.ResourceType resType, int resourceCtr)
    {
        // Casting through int maps by position, so both enums must keep a matching order for the
        // icons to line up.
        display_resource((ResourceType)(int)resType, resourceCtr);
    }

}
