/*
 * Lets the player buy extra uses of one ability of the main-deck general, paid in currency or
 * supply. initialize_ability_buy_window must run first: it finds the ability, sets the per-charge
 * prices and the maximum count, and fills in the display. Each slider change goes through
 * update_slider, which turns the ratio into a count, totals both prices, and makes each buy button
 * interactable only when the player holds enough. A confirm method deducts the shown total, then
 * add_charges raises the ability's use limit, rewrites the stored charge record and saves player
 * data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AbilityBuyWindow : MonoBehaviour {

    public Text numberText;
    public Text currencyCostText;
    public Text supplyCostText;
    private int abilityCurrencyCost, abilitySupplyCost, maxAbilityCount, curAbilityCount;
    private int abilityCurrencyReq, abilitySupplyReq;

    public Button buyWithCurrency;
    public Button buyWithSupply;

    private int curAbilityRef;

    public Image abilityIcon1;
    public Image abilityIcon2;

    public Text currencyReqDisplay;
    public Text supplyReqDisplay;
    public AbilityBuySlider abilityBuySlider;

    // Called whenever slider used
    public void update_slider(float ratioChecked)
    {
        // The ratio scales the maximum and is then truncated: with a maximum of 10, a ratio of
        // 0.35 gives 3 and a ratio of 1 gives 10.
        curAbilityCount = (int)(1f * maxAbilityCount * ratioChecked);
        numberText.text= curAbilityCount.ToString();
        // Totals are the count times the per-charge price: with a cost of 25 credits and 3 supply
        // per charge, 3 charges need 75 and 9.
        abilityCurrencyReq= curAbilityCount * abilityCurrencyCost;
        abilitySupplyReq= curAbilityCount * abilitySupplyCost;

        // Update UI
        supplyCostText.text = abilitySupplyReq.ToString();
        currencyCostText.text = abilityCurrencyReq.ToString();

        // Reassign conditional for button display
        if (abilityCurrencyReq <= UserData.currency.curResourceCount)
        {
            buyWithCurrency.interactable = true;
        }
        else
        {
            buyWithCurrency.interactable = false;
        }
        // The supply price is checked against the cores resource, while confirm_purchase_supply
        // deducts the SUPPLY type.
        if (abilitySupplyReq <= UserData.cores.curResourceCount)
        {
            buyWithSupply.interactable = true;

        }
        else
        {
            buyWithSupply.interactable = false;
        }
        
    }

    public void confirm_purchase_supply()
    {
        // Deducts the total computed by the last update_slider call, so the slider must have set
        // it first.
        UserData.add_resource(UserData.ResourceType.SUPPLY, -abilitySupplyReq);
        add_charges();
    }

    public void confirm_purchase_currency()
    {
        UserData.add_resource(UserData.ResourceType.CURRENCY, -abilityCurrencyReq);
        add_charges();
    }

    // The bought charges are the general's ability's uses in battle, kept with the general's data (GeneralDictionary applies them)
    void add_charges()
    {
        // The ability fetched from the general dictionary is changed in place, using the index
        // found at initialization.
        BaseAbility ability = GeneralDictionary.genDictAcc.get_general_data(UserData.generals[UserData.mainDeckNum].generalID).abilityList[curAbilityRef];
        ability.abilityUseLimit += curAbilityCount;
        UserData.GeneralData general = UserData.generals[UserData.mainDeckNum];
        if (general.abilityStorage == null)
        {
            general.abilityStorage = new List<UserData.GeneralAbilityStorageData>();
        }
        // Removing before adding keeps a single storage entry per ability ID, which holds the new
        // total.
        general.abilityStorage.RemoveAll(x => x.abilityID == ability.abilityID);
        general.abilityStorage.Add(new UserData.GeneralAbilityStorageData { abilityID = ability.abilityID, currentChargeCount = ability.abilityUseLimit });
        // Writes the edited general back into the list, so the change holds even if GeneralData is
        // a value type.
        UserData.generals[UserData.mainDeckNum] = general;
        // Recomputes the totals and button states against the reduced resources.
        update_slider(abilityBuySlider.value);
        AmazonCognitoServices.SavePlayerData(true);
    }

    // A charge is priced by the ability's cooldown (the cost AbilityGetPopup shows): that many credits, or a core per 10;
    // an ability without a use limit (-1) is offered none
    public void initialize_ability_buy_window(string abilityID, AimActivationAbility abilityInfo)
    {
        curAbilityRef = GeneralDictionary.genDictAcc.get_general_data(UserData.generals[UserData.mainDeckNum].generalID).abilityList.FindIndex(x => x.abilityID == abilityID);
        // A fractional cooldown is truncated for the credit price but rounded up for cores: a
        // cooldown of 25 gives 25 credits or 3 cores.
        abilityCurrencyCost = (int)abilityInfo.abilityCD;
        abilitySupplyCost = Mathf.CeilToInt(abilityInfo.abilityCD / 10f);
        maxAbilityCount = abilityInfo.abilityUseLimit == -1 ? 0 : 10;
        abilityIcon1.sprite = abilityInfo.abilityIcon;
        abilityIcon2.sprite = abilityInfo.abilityIcon;
        currencyReqDisplay.text = abilityCurrencyCost.ToString();
        supplyReqDisplay.text = abilitySupplyCost.ToString();
        gameObject.SetActive(true);
        // Starts the slider at one charge's share of the range, which is 0.1 when the maximum is
        // 10.
        abilityBuySlider.set_value(1f / maxAbilityCount);
    }
}
