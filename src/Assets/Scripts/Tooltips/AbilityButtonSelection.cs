/*
 * A button in the ability picker that shows one ability's icon and use limit, remembers its slot
 * and ability indices, and hands itself to AbilityEquipWindow when pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AbilityButtonSelection : MonoBehaviour
{
    public Image abilityIconImage;
    public Text abilityStackCount;
    public AbilityEquipWindow abilityEquipWindow;
    AimActivationAbility abilityData;
    int slotAcc;
    int abilityAcc;
    bool equippedAbility;

    public AimActivationAbility AbilityData { get => abilityData; }
    public int SlotAcc { get => slotAcc; }
    public int AbilityAcc { get => abilityAcc; }
    public bool EquippedAbility { get => equippedAbility; }

    public void initialize_button_selection(AimActivationAbility abilityDataIn, int slotAccIn, int abilityAccIn, int selectedSlot)
    {
        abilityData = abilityDataIn;
        abilityIconImage.sprite = abilityData.abilityIcon;
        abilityStackCount.text = abilityData.abilityUseLimit.ToString();
        slotAcc = slotAccIn;
        abilityAcc = abilityAccIn;

        // equippedAbility is true when the ability sits in slot 0 or 1 of the main general but not
        // in selectedSlot; e.g. with selectedSlot 0 and refs [2,5], ability 5 gives true and
        // ability 2 gives false.
        if (UserData.generals[UserData.mainDeckNum].equippedAbilityRef[selectedSlot] != abilityAccIn &&
            (UserData.generals[UserData.mainDeckNum].equippedAbilityRef[0] == abilityAccIn ||
             UserData.generals[UserData.mainDeckNum].equippedAbilityRef[1] == abilityAccIn))
        {
            equippedAbility = true;
        }
        else
        {
            equippedAbility = false;
        }
    }

    public void button_pressed()
    {
        abilityEquipWindow.ability_icon_selected(this);
        // Set after the window has handled the selection.
        UserData.miscTriggerMessage = "ARTILLERY_SELECTED";
    }
}
