/*
 * Lets the player choose which of the main deck general's abilities fills one equipment slot.
 * update_window records the slot and fills the five selection buttons from the general's ability
 * list, starting at curStartVal. The shift methods move that window by one and rebuild it. An icon
 * selection shows its details and stores its slot and ability values, and confirm writes the
 * selected ability into the recorded slot and sets UserData.miscTriggerMessage.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AbilityEquipWindow : MonoBehaviour
{
    int curSelectedSlot;
    int curSelectedAbility;
    AimActivationAbility abilityDataStore;
    public CombatPrepWindow combatPrepWindowAcc;
    public GeneralDictionary genDictionary;
    public AbilityButtonSelection[] abilityButtonCollection;

    public TextMeshProUGUI cooldownDisplay;
    public TextMeshProUGUI chargeDisplay;
    public TextMeshProUGUI abilityNameDisplay;
    public TextMeshProUGUI abilityDescriptionDisplay;
    public Button confirmButton;
    public Button shiftLeftButton;
    public Button shiftRightButton;
    int curStartVal;

    /// <summary>
    /// Static, so shared by every instance; entry k decides whether the visible button at position
    /// k + 1 is made interactable.
    /// </summary>
    public static bool[] buttonUnlock = new bool[4];

    public void ability_icon_selected(AbilityButtonSelection abilityIconInfo)
    {
        abilityDataStore = abilityIconInfo.AbilityData;
        cooldownDisplay.text = abilityDataStore.abilityCD.ToString();
        chargeDisplay.text = abilityDataStore.abilityUseLimit.ToString();
        abilityNameDisplay.text = abilityDataStore.abilityName + ":";
        abilityDescriptionDisplay.text = abilityDataStore.abilityDescription;
        curSelectedSlot = abilityIconInfo.SlotAcc;
        curSelectedAbility = abilityIconInfo.AbilityAcc;

        if (abilityIconInfo.EquippedAbility)
        {
            confirmButton.interactable = false;
        }
        else
        {
            confirmButton.interactable = true;
        }
    }

    public AimActivationAbility get_ability_info(GeneralData genData, string abilityID)
    {
        BaseAbility ability = genData.abilityList.Find(x => x.abilityID == abilityID);
        return ability.GetComponent<AimActivationAbility>();
    }

    public int curAbilitySlotAcc;
    public AbilityBuyWindow abilityBuyWindow;
    public void update_window(int slotReplace)
    {
        curAbilitySlotAcc = slotReplace;
        abilityNameDisplay.text = string.Empty;
        abilityDescriptionDisplay.text = string.Empty;
        cooldownDisplay.text = string.Empty;
        chargeDisplay.text = string.Empty;

        GeneralData genData = combatPrepWindowAcc.generalDictionary.get_general_data(UserData.generals[UserData.mainDeckNum].generalID);

        // Needs at least curStartVal + 5 abilities; with curStartVal 2, abilities 2 to 6 fill
        // buttons 0 to 4, each given its button position and its ability index.
        for (int i = curStartVal; i < curStartVal + 5; i++)
        {
            AimActivationAbility newAbility = get_ability_info(genData, genData.abilityList[i].abilityID);
            abilityButtonCollection[i - curStartVal].initialize_button_selection(newAbility, i - curStartVal, i, curAbilitySlotAcc);

            // Position 0 is never changed here, and this loop only ever enables buttons, never
            // disables them.
            if ((i - curStartVal > 0) && buttonUnlock[(i - curStartVal)-1])
            {
                abilityButtonCollection[i - curStartVal].GetComponent<Button>().interactable = true;
            }
        }

        abilityButtonCollection[0].button_pressed();

        // With seven abilities, curStartVal 2 shows the last one, so shifting right is disabled;
        // the shift methods do not clamp curStartVal and rely on these buttons being disabled at
        // the ends.
        if(curStartVal+5 == genData.abilityList.Count)
        {
            shiftRightButton.interactable = false;
        }
        else
        {
            shiftRightButton.interactable = true;
        }

        if(curStartVal == 0)
        {
            shiftLeftButton.interactable = false;
        }
        else
        {
            shiftLeftButton.interactable = true;
        }
    }

    public void confirm_ability_equipment()
    {
        // Writes the ability value stored by the last icon selection into the slot given to the
        // last update_window call.
        UserData.generals[UserData.mainDeckNum].equippedAbilityRef[curAbilitySlotAcc] = curSelectedAbility;
        Debug.Log("Selected ability " + curSelectedAbility + " for slot " + curAbilitySlotAcc);
        UserData.miscTriggerMessage = "ABILITY_EQUIPPED";
    }

    public void shift_ability_left()
    {
        curStartVal--;
        update_window(curAbilitySlotAcc);
    }

    public void shift_ability_right()
    {
        curStartVal++;
        update_window(curAbilitySlotAcc);
    }

    public void start_ability_buy_window()
    {
        // Uses the ability from the last icon selection, so an icon must have been selected first.
        abilityBuyWindow.initialize_ability_buy_window(abilityDataStore.abilityID, abilityDataStore);
    }
}
