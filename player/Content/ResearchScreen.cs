// The research lab screen's template: ResearchLabNetworkManager (registers the lab's server requests and enables
// the shelf), the shelf (ResearchLabInitializer, disabled until then) with three slots (name, portrait, cost,
// buy and info buttons) and the tank's info window (ResearchLabCardInfo). A back button returns to the overworld.
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the research lab screen as a template, with the tank info window from card_info placed
/// inside it. The shelf component is added disabled and handed to the network manager, so Unity
/// does not call the shelf's Start while the template is built. Every per-slot array is filled in
/// slot order, so index i in each array belongs to Slot i.
/// </summary>
public static class ResearchScreen
{
    /// <summary>
    /// The slot objects, their names, portraits, costs and buy buttons are all built from this
    /// count.
    /// </summary>
    const int slots = 3;

    public static GameObject build_research_screen(SceneObjectSwapperAccScript acc)
    {
        return Engine.BuildAsset(() =>
        {
            var s = new GameObject("ResearchScreen");
            Ui.button("BackButton", s, acc, "switch_to_ov_screen");
            var shelf = s.AddComponent<ResearchLabInitializer>();
            shelf.enabled = false;
            s.AddComponent<ResearchLabNetworkManager>().labInitializer = shelf;
            shelf.blueprintCount = Ui.tmp("Blueprints", s);
            // The slot objects are named Slot0 to Slot2, and each one gets the same child names:
            // Name, Portrait, Cost and its buttons.
            shelf.slotObjects = Enumerable.Range(0, slots).Select(i => Ui.obj("Slot" + i, s)).ToArray();
            shelf.slotNames = shelf.slotObjects.Select(o => Ui.tmp("Name", o)).ToArray();
            shelf.slotPortraits = shelf.slotObjects.Select(o => Ui.image("Portrait", o)).ToArray();
            shelf.slotCosts = shelf.slotObjects.Select(o => Ui.tmp("Cost", o)).ToArray();
            // Each buy button passes its slot index; Slot2's button, for example, calls buy_tank
            // with 2.
            shelf.buyButtons = Enumerable.Range(0, slots).Select(i => Ui.button("BuyButton", shelf.slotObjects[i], shelf, "buy_tank", i)).ToArray();
            for (int i = 0; i < slots; i++)
            {
                // The info buttons are not stored; each passes its index to show_tank_info in the
                // same way.
                Ui.button("InfoButton", shelf.slotObjects[i], shelf, "show_tank_info", i);
            }
            shelf.cardInfo = card_info(s, acc);
            return s;
        });
    }

    static ResearchLabCardInfo card_info(GameObject parent, SceneObjectSwapperAccScript acc)
    {
        // The info window starts inactive and closes through its own Close method.
        var c = Ui.obj("TankInfo", parent, false).AddComponent<ResearchLabCardInfo>();
        GameObject go = c.gameObject;
        c.objectSwapper = acc;
        Ui.button("CloseButton", go, c, "Close");
        c.tankName = Ui.tmp("Name", go);
        c.normalName = Ui.tmp("NormalName", go);
        c.tankType = Ui.image("Type", go);
        c.tankRarity = Ui.image("Rarity", go);
        c.characterPic = Ui.image("Portrait", go);
        // There are twelve stat labels, assigned in order from index 0, health, to index 11,
        // penetration.
        var t = Ui.tmps("Stat", go, 12);
        c.health = t[0]; c.armor = t[1]; c.evasion = t[2]; c.rotation = t[3]; c.speed = t[4]; c.range = t[5];
        c.damage = t[6]; c.attackSpd = t[7]; c.critRate = t[8]; c.critMult = t[9]; c.accuracy = t[10]; c.penetration = t[11];
        c.abilityDisplayActive = Ui.obj("ActiveAbility", go);
        // The name and description labels of each ability are created but not kept in fields; they
        // exist only as children of the ability display.
        Ui.tmp("Name", c.abilityDisplayActive);
        Ui.tmp("Description", c.abilityDisplayActive);
        c.abilityDisplayPassive = Ui.obj("PassiveAbility", go);
        Ui.tmp("Name", c.abilityDisplayPassive);
        Ui.tmp("Description", c.abilityDisplayPassive);
        // Five blank sprites each for tank types and for rarities.
        c.typeRefs = Ui.sprites("Type", 5);
        c.rarityRefs = Ui.sprites("Rarity", 5);
        return c;
    }
}
