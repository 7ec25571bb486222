/*
 * A slot button that shows the equipped ability or an empty sprite, and opens AbilityEquipWindow
 * for its slotAcc when pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AbilityEquipButton : MonoBehaviour
{
    public int slotAcc;
    public Image abilityImage;
    public TextMeshProUGUI abilityStackCount;
    public Sprite slotEmpty;
    public AbilityEquipWindow abilityEquipWindow;

    public void initialize_skill_display(AimActivationAbility abilityInfo)
    {
        abilityImage.sprite = abilityInfo.abilityIcon;
        abilityStackCount.text = abilityInfo.abilityUseLimit.ToString();
        GetComponent<Button>().interactable = true;
    }

    public void set_empty_button()
    {
        GetComponent<Button>().interactable = true;
        abilityImage.sprite = slotEmpty;
    }

    public void start_ability_equip_process()
    {
        // The window is updated for this slot before its popup is toggled.
        abilityEquipWindow.update_window(slotAcc);
        abilityEquipWindow.GetComponent<TargetScaleModifier>().toggle_popup();
        UserData.miscTriggerMessage = "ABILITY_SLOT_PRESSED";
    }
}
