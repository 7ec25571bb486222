/*
 * A calendar slot shows its cleared state by popping the clear icon in with a newly added
 * TargetScaleModifier, or by hiding the icon; the most recent day also spawns a particle at the
 * icon.
 */
using UnityEngine;

public class GDLoginCalendarSlot : MonoBehaviour
{
    public GameObject clearIcon;
    public GameObject clearParticle;
   
    public void SetClearFlag(bool value)
    {
        if(value)
        {
            // Each call adds another TargetScaleModifier component to the icon.
            clearIcon.AddComponent<TargetScaleModifier>().toggle_popup();
        }
        else
        {
            clearIcon.SetActive(value);
        }
    }

    public void SetClearMostRecent()
    {
        GameObject newPart = Object.Instantiate(clearParticle, clearIcon.transform.position, Quaternion.identity);
        newPart.transform.localScale = new Vector3(1, 1, 1);
        SetClearFlag(true);
    }
}
