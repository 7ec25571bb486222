/*
 * Looks up the main deck's general through the prep window's dictionary, then asks the equip
 * window for one of that general's abilities by index. It fills the popup with that ability's
 * name, description, icon and cooldown, then shows the popup.
 */
using UnityEngine;
using TMPro;

public class AbilityGetPopup : MonoBehaviour
{
    public AbilityEquipWindow equipData;

    public CombatPrepWindow genData;

    public TextMeshProUGUI abilityName;
    public TextMeshProUGUI abilityDesc;
    public UnityEngine.UI.Image icon;
    public TextMeshProUGUI cost;

    public void initialize(int abilityIndex)
    {
        GeneralData data = genData.generalDictionary.get_general_data(UserData.generals[UserData.mainDeckNum].generalID);

        AimActivationAbility ability = equipData.get_ability_info(data, data.abilityList[abilityIndex].abilityID);

        abilityName.text = ability.abilityName;
        abilityDesc.text = ability.abilityDescription;
        icon.sprite = ability.abilityIcon;
        // The cost label shows the ability's cooldown value.
        cost.text = ability.abilityCD.ToString();

        gameObject.SetActive(true);
    }
}
