using UnityEngine;
using UnityEngine.UI;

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
        curAbilityCount = (int)(1f * maxAbilityCount * ratioChecked);
        numberText.text= curAbilityCount.ToString();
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
    }

    public void confirm_purchase_currency()
    {
    }

    public void initialize_ability_buy_window(string abilityID, AimActivationAbility abilityInfo)
    {
    }
}
