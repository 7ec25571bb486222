using UnityEngine;
using UnityEngine.UI;

// The two portraits of a story dialogue: the speaker takes its preferred slot and is lit, the other is dimmed.
// A line without a portrait (narration) dims both.
public class DuelCharDialogueSystem : MonoBehaviour
{
    public Image[] characterSlots;
    public Color speakingColor = Color.white;
    public Color waitingColor = new Color(0.45f, 0.45f, 0.45f, 1f);

    public void update_character(string charName, Sprite portrait, int slotPref)
    {
        int slot = portrait == null ? -1 : Mathf.Clamp(slotPref, 0, characterSlots.Length - 1);
        if (slot >= 0)
        {
            characterSlots[slot].sprite = portrait;
        }
        for (int i = 0; i < characterSlots.Length; i++)
        {
            characterSlots[i].color = i == slot ? speakingColor : waitingColor;
        }
    }
}
