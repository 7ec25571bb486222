// The general's ability windows in the battle preparation (CombatPrepWindow): its two ability slots
// (AbilityEquipButton) open the choice of the general's five abilities (AbilityEquipWindow with its
// AbilityButtonSelections); the chosen one is equipped for battle; charges of it are bought for credits or cores
// (AbilityBuyWindow with its AbilityBuySlider); AbilityGetPopup shows an ability. All hidden until opened.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the ability windows under the preparation window and links them both ways, so every part
/// can reach the others through its fields.
/// </summary>
public static class AbilityWindows
{
    public static void build(CombatPrepWindow prep)
    {
        // The equip window and its TargetScaleModifier share one object, and both the close button
        // and the confirm button call that modifier's toggle_popup.
        GameObject go = Ui.obj("AbilityEquipWindow", prep.gameObject, false);
        TargetScaleModifier scale = go.AddComponent<TargetScaleModifier>();
        var w = go.AddComponent<AbilityEquipWindow>();
        w.combatPrepWindowAcc = prep;
        w.genDictionary = prep.generalDictionary;
        // Five selection buttons, Ability0 to Ability4, one for each of the general's abilities;
        // each one links back to the window and reports presses through button_pressed. ToArray
        // runs the lazy Select once, so the array holds exactly these five.
        w.abilityButtonCollection = Enumerable.Range(0, 5).Select(i =>
        {
            var b = Ui.obj("Ability" + i, go).AddComponent<AbilityButtonSelection>();
            b.abilityEquipWindow = w;
            b.abilityIconImage = b.gameObject.AddComponent<Image>();
            b.abilityStackCount = Ui.text("Uses", b.gameObject);
            Ui.on(b.gameObject.AddComponent<Button>(), b, "button_pressed");
            return b;
        }).ToArray();
        w.cooldownDisplay = Ui.tmp("Cooldown", go);
        w.chargeDisplay = Ui.tmp("Charges", go);
        w.abilityNameDisplay = Ui.tmp("Name", go);
        w.abilityDescriptionDisplay = Ui.tmp("Description", go);
        w.confirmButton = Ui.button("ConfirmButton", go, w, "confirm_ability_equipment");
        // The nested Ui.on calls put two more handlers on the confirm button besides
        // confirm_ability_equipment: the preparation window's update_ability_display and the
        // modifier's toggle_popup.
        Ui.on(Ui.on(w.confirmButton, prep, "update_ability_display"), scale, "toggle_popup");
        w.shiftLeftButton = Ui.button("ShiftLeft", go, w, "shift_ability_left");
        w.shiftRightButton = Ui.button("ShiftRight", go, w, "shift_ability_right");
        Ui.button("CloseButton", go, scale, "toggle_popup");
        Ui.button("BuyButton", go, w, "start_ability_buy_window");
        // The buy window is parented to the preparation window rather than to the equip window,
        // and is reached only through abilityBuyWindow.
        w.abilityBuyWindow = buy_window(prep.gameObject);

        // Each preset slot must already carry a Button, because GetComponent only looks one up
        // here; both slots point at the same equip window.
        foreach (AbilityEquipButton slot in prep.abilityEquipButtons)
        {
            slot.abilityEquipWindow = w;
            Ui.on(slot.GetComponent<Button>(), slot, "start_ability_equip_process");
        }

        // The popup is given both the equip window and the preparation window.
        var info = Ui.window("AbilityGetPopup", prep.gameObject).AddComponent<AbilityGetPopup>();
        info.equipData = w;
        info.genData = prep;
        info.abilityName = Ui.tmp("Name", info.gameObject);
        info.abilityDesc = Ui.tmp("Description", info.gameObject);
        info.icon = Ui.image("Icon", info.gameObject);
        info.cost = Ui.tmp("Cost", info.gameObject);
    }

    /// <summary>
    /// Both buy buttons run their purchase and then deactivate the buy window through SetActive
    /// false; the slider keeps a link back to the window.
    /// </summary>
    static AbilityBuyWindow buy_window(GameObject parent)
    {
        GameObject go = Ui.window("AbilityBuyWindow", parent);
        var b = go.AddComponent<AbilityBuyWindow>();
        b.numberText = Ui.text("Count", go);
        b.currencyCostText = Ui.text("CurrencyTotal", go);
        b.supplyCostText = Ui.text("CoreTotal", go);
        b.currencyReqDisplay = Ui.text("CurrencyEach", go);
        b.supplyReqDisplay = Ui.text("CoreEach", go);
        b.abilityIcon1 = Ui.image("Icon1", go);
        b.abilityIcon2 = Ui.image("Icon2", go);
        b.buyWithCurrency = Ui.on(Ui.button("BuyWithCurrency", go, b, "confirm_purchase_currency"), go, "SetActive", false);
        b.buyWithSupply = Ui.on(Ui.button("BuyWithCores", go, b, "confirm_purchase_supply"), go, "SetActive", false);
        b.abilityBuySlider = Ui.obj("Slider", go).AddComponent<AbilityBuySlider>();
        b.abilityBuySlider.buyWindow = b;
        return b;
    }
}
