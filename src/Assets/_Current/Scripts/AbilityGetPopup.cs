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

        AimActivationAbility ability1 = equipData.get_ability_info(data, data.abilityList[abilityIndex].abilityID);

        abilityName.text = ability1.abilityName;
        abilityDesc.text = ability1.abilityDescription;
        icon.sprite = ability1.abilityIcon;
        cost.text = ability1.abilityCD.ToString();

        gameObject.SetActive(true);
    }
}
