// The card and item parts the army, upgrade, collection, recycle and scouting screens share: the card prefabs
// (FullCardDisplay for the army, SmallCardDisplay for the grids), the item icon (ItemDisplay), a card's popup
// (EquipPopupWindow), the tank details window with its item slots, item list, item popups and emblem upgrade,
// and the new card reveal (NewCardObtainedScreen) over every screen. Art blank.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Cards
{
    /// <summary>
    /// Red, blue and green, one for each of the three item indicators. The same array instance goes
    /// to every card display, so changing an element changes it for all of them.
    /// </summary>
    static readonly Color[] itemColors = { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0) };

    // The army's card: its click selects it (SmallCardEquip); equip false for a display-only card
    public static FullCardDisplay full_card(string name, GameObject parent, bool equip)
    {
        // With a null parent the card is a template; the army screen builds its copies this way.
        GameObject go = Ui.obj(name, parent);
        go.AddComponent<Image>();
        var d = go.AddComponent<FullCardDisplay>();
        d.cardInfoDisplay = Ui.obj("Info", go);
        d.cardAddDisplay = Ui.obj("AddCard", go, false);
        // Background, name, cost, level, rarity, durability, DPS and item indicators are children
        // of Info. Portrait, selection, duplicate, secretary and repair overlays sit directly on
        // the card, so deactivating Info leaves those overlays untouched.
        d.unitBGDisplay = Ui.image("Background", d.cardInfoDisplay);
        d.unitBG = Ui.sprites("CardBackground", 5);
        d.unitPortraitDisplay = Ui.image("Portrait", go);
        d.unitNameDisplay = Ui.tmp("Name", d.cardInfoDisplay);
        d.unitCostTextDisplay = Ui.tmp("Cost", d.cardInfoDisplay);
        d.levelDisplay = Ui.tmp("Level", d.cardInfoDisplay);
        d.unitRarityDisplay = Ui.image("Rarity", d.cardInfoDisplay);
        d.unitRaritySprites = Ui.sprites("Rarity", 5);
        d.dur = Ui.tmp("Durability", d.cardInfoDisplay);
        d.dps = Ui.tmp("DPS", d.cardInfoDisplay);
        d.selectedIcon = Ui.obj("Selected", go, false);
        d.duplicateCardBlock = Ui.obj("Duplicate", go, false);
        d.secretaryFrame = Ui.obj("SecretaryFrame", go, false);
        d.itemIndicators = Ui.images("Item", d.cardInfoDisplay, 3, false);
        d.itemTypeColor = itemColors;
        d.repairObj = Ui.obj("Repair", go, false);
        // The repair timer is a child of the Repair overlay, so it is active in the hierarchy only
        // while that overlay is.
        d.repairTimeDisplay = Ui.timer("RepairTime", d.repairObj);
        if (equip)
        {
            Ui.on(go.AddComponent<Button>(), go.AddComponent<SmallCardEquip>(), "card_selection");
        }
        return d;
    }

    // A grid card; its click runs SmallCardButtonBehavior (SmallCardAction, RecycleCard or ScoutingCardAction)
    public static SmallCardDisplay small_card(string name, GameObject parent, bool recycle = false)
    {
        GameObject go = Ui.obj(name, parent);
        go.AddComponent<Image>();
        var d = go.AddComponent<SmallCardDisplay>();
        // The background display is the Image added to the card root two lines above, not a child
        // image.
        d.unitBGDisplay = go.GetComponent<Image>();
        d.unitBG = Ui.sprites("SmallBackground", 5);
        d.unitFrameDisplay = Ui.image("Frame", go);
        d.unitFrame = Ui.sprites("Frame", 5);
        d.unitPortraitDisplay = Ui.image("Portrait", go);
        d.unitTypeDisplay = Ui.image("Type", go);
        d.unitType = Ui.sprites("Type", 5);
        d.unitCostTextDisplay = Ui.tmp("Cost", go);
        d.levelDisplay = Ui.tmp("Level", go);
        d.unitRarityDisplay = Ui.image("Rarity", go);
        d.unitRaritySprites = Ui.sprites("Rarity", 5);
        d.selectedIcon = Ui.obj("Selected", go, false);
        d.equippedIndicator = Ui.obj("Equipped", go, false);
        d.itemIndicators = Ui.images("Item", go, 3, false);
        d.itemTypeColor = itemColors;
        d.destroyedCard = Ui.obj("Destroyed", go, false);
        // The repair timer sits under the Destroyed overlay and is visible only with it.
        d.timeSpanDisplay = Ui.timer("RepairTime", d.destroyedCard);
        // SmallCardAction goes on every grid card and RecycleCard only when recycle is true.
        // SmallCardButtonBehavior, the click target, is added last, after the others exist on the
        // object.
        go.AddComponent<SmallCardAction>();
        if (recycle)
        {
            go.AddComponent<RecycleCard>().selectedIndicator = d.selectedIcon;
        }
        Ui.on(go.AddComponent<Button>(), go.AddComponent<SmallCardButtonBehavior>(), "button_press_action");
        return d;
    }

    /// <summary>
    /// Built without a parent as a template. tank_details builds one and hands the same object to
    /// the item menu and to all three slots.
    /// </summary>
    public static GameObject item_display()
    {
        var go = new GameObject("ItemDisplay");
        var d = go.AddComponent<ItemDisplay>();
        d.spriteDisplay = go.AddComponent<Image>();
        d.upgradeCount = Ui.tmp("Upgrades", go);
        d.selectedIcon = Ui.obj("Selected", go, false);
        Ui.on(go.AddComponent<Button>(), d, "press_item_button");
        return go;
    }

    // A card's popup: on the army screen (army set) it repairs, removes, swaps and shows details; everywhere it upgrades
    public static EquipPopupWindow equip_popup(GameObject parent, SceneObjectSwapperAccScript acc, ArmyEquipWindow army)
    {
        GameObject go = Ui.window("CardPopup", parent);
        var p = go.AddComponent<EquipPopupWindow>();
        p.swapper = acc;
        p.smallCardDisplay = small_card("Card", go);
        p.tankName = Ui.tmp("TankName", go);
        p.upgradeButton = Ui.labelled("UpgradeButton", go, "Upgrade", p, "send_to_upgrade");
        // A null army, as on the collection screen, returns here. The repair, cost, remove,
        // details and swap parts are then never created, and their fields stay unset.
        if (army == null)
        {
            return p;
        }
        // Every army-side button runs its action on the army window and then deactivates the popup
        // through SetActive false.
        p.repairButton = Ui.on(Ui.button("RepairButton", go, army, "repair_selected_card"), go, "SetActive", false);
        p.metalRepairCost = Ui.obj("MetalCost", go);
        // The Amount texts are not stored; they can only be found as children of the two cost
        // objects.
        Ui.tmp("Amount", p.metalRepairCost);
        p.currencyRepairCost = Ui.obj("CurrencyCost", go);
        Ui.tmp("Amount", p.currencyRepairCost);
        p.removeButton = Ui.on(Ui.button("RemoveButton", go, army, "remove_card"), go, "SetActive", false);
        Ui.on(Ui.button("DetailsButton", go, army, "initialize_tank_window"), go, "SetActive", false);
        // The swap button is stored on the army window as addCardButton and passes true to
        // initialize_list_view; the NoReserves message is also stored on the army window.
        army.addCardButton = Ui.on(Ui.button("SwapButton", go, army, "initialize_list_view", true), go, "SetActive", false);
        army.cardNotAvailableMsg = Ui.obj("NoReserves", go, false);
        return p;
    }

    // The tank details window: stats with the items, three item slots, the player's items, their popups and the emblem upgrade
    public static TankDetails tank_details(GameObject parent, SceneObjectSwapperAccScript acc)
    {
        GameObject go = Ui.window("TankDetails", parent);
        var t = go.AddComponent<TankDetails>();
        t.sceneSwapper = acc;
        t.tankName = Ui.tmp("Name", go);
        t.tankNormalName = Ui.tmp("NormalName", go);
        t.tankLevel = Ui.tmp("Level", go);
        t.tankCost = Ui.tmp("Cost", go);
        t.barUpdate = Ui.bar("XPBar", go);
        // Stat texts have two colors: white for the original value and green for a modified one.
        t.statColorOriginal = Color.white;
        t.statColorModified = new Color(0, 1, 0);
        // Twelve texts, Stat0 to Stat11, are mapped by index to the fields on the next two lines,
        // from range at 0 to penetration at 11, so their order decides which value lands in which
        // text.
        TMPro.TextMeshProUGUI[] s = Ui.tmps("Stat", go, 12);
        t.range = s[0]; t.speed = s[1]; t.rotation = s[2]; t.evasion = s[3]; t.hp = s[4]; t.damage = s[5];
        t.fireRate = s[6]; t.armor = s[7]; t.critRate = s[8]; t.critHit = s[9]; t.accuracy = s[10]; t.penetration = s[11];
        t.portrait = Ui.image("Portrait", go);
        t.rarity = Ui.image("Rarity", go);
        t.tankTypeDisplay = Ui.image("Type", go);
        t.tankRatingList = Ui.sprites("Rarity", 5);
        t.tankTypeList = Ui.sprites("Type", 5);
        t.abilityDisplayActive = ability_display("ActiveAbility", go);
        t.abilityDisplayPassive = ability_display("PassiveAbility", go);
        t.upradeButton = Ui.button("UpgradeButton", go, t, "send_to_upgrade");
        t.duplicateItemWarning = Ui.window("DuplicateItemWarning", go);

        // One item template and one emblem window serve the whole details window. Both item popups
        // share the emblem window, and the item menu and the three slots share the template.
        GameObject itemDisplay = item_display();
        EmblemUpgradeWindow emblem = emblem_window(go);
        t.equipPopup = item_popup("EquipPopup", go, emblem, t);
        t.itemPopup = item_popup("ItemPopup", go, emblem, t);
        // The item menu opens the shared itemPopup, and its selection icon template is a bare
        // object with no parent or components.
        var menu = Ui.obj("ItemMenu", go).AddComponent<ItemMenu>();
        menu.itemDisplayPrefab = itemDisplay;
        menu.itemHolder = Ui.obj("Items", menu.gameObject);
        menu.itemPopup = t.itemPopup;
        menu.tankDetailWindow = t;
        menu.selectionIconPrefab = new GameObject("ItemSelection");
        menu.itemCounter = Ui.tmp("ItemCount", menu.gameObject);
        t.itemMenu = menu;

        // Three slots, Slot0 to Slot2, share a single SlotSelection object. Each slot refers to
        // the details window's GameObject, not to the TankDetails component.
        GameObject slots = Ui.obj("ItemSlots", go);
        GameObject selection = Ui.obj("SlotSelection", slots);
        t.equipSlots = Enumerable.Range(0, 3).Select(i =>
        {
            var slot = Ui.obj("Slot" + i, slots).AddComponent<ItemEquipSlotRef>();
            slot.tankDetailScreen = go;
            slot.itemDisplayPrefab = itemDisplay;
            slot.itemNameDisplay = Ui.tmp("ItemName", slot.gameObject);
            slot.selectSlot = selection;
            Ui.on(slot.gameObject.AddComponent<Button>(), slot, "select_slot");
            return slot;
        }).ToArray();
        return t;
    }

    /// <summary>
    /// The Name and Description texts are not returned; callers reach them only as children of the
    /// returned object.
    /// </summary>
    static GameObject ability_display(string name, GameObject parent)
    {
        GameObject g = Ui.obj(name, parent);
        Ui.tmp("Name", g);
        Ui.tmp("Description", g);
        return g;
    }

    // An item's popup: equip, replace (after a confirmation) or unequip, and the emblem upgrade
    static ItemPopup item_popup(string name, GameObject parent, EmblemUpgradeWindow emblem, TankDetails details)
    {
        // The popup object is created with false and carries a TargetScaleModifier, the same setup
        // as the ability equip window.
        GameObject go = Ui.obj(name, parent, false);
        go.AddComponent<TargetScaleModifier>();
        var p = go.AddComponent<ItemPopup>();
        Ui.button("CloseButton", go, p, "close_item_popup");
        p.itemImageDisplay = Ui.image("Icon", go);
        p.itemNameDisplay = Ui.tmp("Name", go);
        // Four stat texts and three tier images. Gold marks an achieved upgrade tier and gray one
        // not yet reached, the same pair the emblem window uses.
        p.statDisplay = Ui.tmps("Stat", go, 4);
        p.upgradeTier = Ui.images("Tier", go, 3);
        p.upgradeAchievedColor = new Color(1, 0.9f, 0);
        p.notAchievedColor = new Color(0.5f, 0.5f, 0.5f);
        p.upgradeWindow = emblem;
        p.equipButton = Ui.button("EquipButton", go, p, "equip_item_trigger").gameObject;
        p.replaceButton = Ui.button("ReplaceButton", go, p, "replace_item_trigger").gameObject;
        p.unequipButton = Ui.button("UnequipButton", go, p, "unequip_item_trigger").gameObject;
        Ui.button("UpgradeButton", go, p, "initialize_emblem_upgrade");
        p.replaceItemPopup = Ui.window("ReplaceConfirm", go);
        // Replacing asks first. ReplaceConfirm's confirm button calls replace_item on the tank
        // details, not on the popup, and then deactivates the confirmation.
        Ui.on(Ui.button("ConfirmButton", p.replaceItemPopup, details, "replace_item"), p.replaceItemPopup, "SetActive", false);
        return p;
    }

    static EmblemUpgradeWindow emblem_window(GameObject parent)
    {
        GameObject go = Ui.window("EmblemUpgrade", parent);
        var e = go.AddComponent<EmblemUpgradeWindow>();
        // The shake trigger is added disabled, so it does nothing until something enables it.
        go.AddComponent<ScreenShakeTrigger>().enabled = false;
        e.itemImage = Ui.image("Icon", go);
        e.itemName = Ui.text("Name", go);
        e.playerCurrency = Ui.tmp("Currency", go);
        e.statDisplay = Ui.tmps("Stat", go, 4);
        // Fifteen percentages, falling from 95 to 10.
        e.successRates = new[] { 95, 90, 85, 80, 70, 60, 50, 45, 40, 35, 30, 25, 20, 15, 10 };
        e.upgradeTier = Ui.images("Tier", go, 3);
        e.upgradeButton = Ui.button("UpgradeButton", go, e, "upgrade_attempt");
        e.upgradeChanceText = Ui.tmp("Chance", go);
        e.upgradeCostText = Ui.tmp("Cost", go);
        e.chargingBar = Ui.image("ChargingBar", go);
        e.particleSuccess = Ui.effect("UpgradeSparks");
        e.chargingUpSound = Ui.sound(go, "ChargingUp");
        e.successSound = Ui.sound(go, "Success");
        e.failureSound = Ui.sound(go, "Failure");
        e.upgradeAchievedColor = new Color(1, 0.9f, 0);
        e.notAchievedColor = new Color(0.5f, 0.5f, 0.5f);
        return e;
    }

    // The reveal of a newly obtained tank, over every screen: shown while NewCardObtainedScreen.unitObtainedData is set
    public static NewCardObtainedScreen new_card_screen(Transform parent)
    {
        // The reveal is parented to the Transform it is given, and the method takes that
        // Transform's GameObject.
        GameObject go = Ui.obj("NewCardObtained", parent.gameObject);
        var n = go.AddComponent<NewCardObtainedScreen>();
        // The reveal is switched through the Window child. The tappable card sits under it, and
        // its taps go to tap_detected.
        n.windowActivator = Ui.obj("Window", go, false);
        n.scaleModifier = Ui.obj("Card", n.windowActivator, false).AddComponent<TargetScaleModifier>();
        Ui.on(n.scaleModifier.gameObject.AddComponent<Button>(), n, "tap_detected");
        n.unitName = Ui.tmp("Name", n.scaleModifier.gameObject);
        n.unitDialogue = Ui.tmp("Dialogue", n.scaleModifier.gameObject);
        n.unitPortrait = Ui.image("Portrait", n.scaleModifier.gameObject);
        n.tierDisplay = Ui.image("Tier", n.scaleModifier.gameObject);
        n.tierSpriteList = Ui.sprites("Tier", 5);
        n.dialogueData = go.AddComponent<SecretaryDialogueData>();
        // The particles are built as their own asset through BuildAsset, not as a child of the
        // reveal.
        n.particles = Engine.BuildAsset(() => Ui.effect("NewCardParticles"));
        return n;
    }
}
