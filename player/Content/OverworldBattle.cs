// Choosing a battle on the overworld: the briefing a tile opens (BriefingScreen: a MapConfirmButton per battle, its
// story button replaying a cleared battle's story), the battle preparation window (CombatPrepWindow: both generals,
// the player's deck as small cards, the ability slots, the oil cost) with BattleStartButton and its refusal popups,
// and the friend tank rental (FriendTankRentWindow) the start button opens for a normal battle, which starts the
// battle (UIScreenSwapper's combat screen). Also the rows other windows list: small unit cards and friend rows.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static OverworldParts;

public static class OverworldBattle
{
    /// <summary>
    /// Static so that other content files can reach these parts after build; OverworldMap's tiles
    /// are handed the briefing.
    /// </summary>
    public static BriefingScreen briefing;
    public static CombatPrepWindow prep;
    public static FriendTankRentWindow rental;

    public static void build(Transform overworld, GameObject core, SceneObjectSwapperAccScript acc)
    {
        // Relies on Navigation.build having created the Map child with its MapMovementControl; the
        // overworld also needs its UnitDictionary and GeneralDictionary on core.
        var map = overworld.Find("Map").GetComponent<MapMovementControl>();
        // The prep window must exist first, because the briefing is linked to prep just below.
        build_prep(overworld, core, acc);
        var canvas = child("BriefingCanvas", overworld, false).transform;
        briefing = part<BriefingScreen>("Briefing", canvas);
        Transform t = briefing.transform;
        briefing.unitDictionary = core.GetComponent<UnitDictionary>();
        briefing.combatPrepWindow = prep;
        briefing.mapControl = map;
        briefing.animationWindowHolder = briefing.gameObject;
        briefing.animationEndPosition = child("WindowPosition", canvas);
        briefing.duration = 0.25f;
        briefing.secretaryImage = image("SecretaryImage", t);
        slider(briefing.secretaryImage.gameObject);
        // The three button colour sprites are shared by all five battle buttons.
        var colors = Ui.sprites("BattleButton", 3);
        // Five fixed battle slots, Battle1 to Battle5, each hidden until the briefing fills it.
        briefing.mapConfirmButtons = new MapConfirmButton[5];
        for (int i = 0; i < 5; i++)
        {
            var b = briefing.mapConfirmButtons[i] = part<MapConfirmButton>("Battle" + (i + 1), t);
            b.imageDisplay = b.gameObject.AddComponent<Image>();
            b.buttonColorChoices = colors;
            b.combatNameDisplay = part<Text>("Name", b.transform);
            b.oilReqDisplay = part<Text>("Oil", b.transform);
            b.levelDisplay = part<Text>("Level", b.transform);
            b.myCanvas = canvas.gameObject;
            b.storyButton = button("StoryButton", b.transform, b, "play_story").gameObject;
            b.gameObject.SetActive(false);
        }
        // Closing runs the briefing's disable effect, then re-enables map dragging, the same as
        // the exit menu's cancel button.
        var close = button("CloseButton", t, briefing, "window_disable_effect");
        Ui.on(close, map, "set_enabled", true);
    }

    static void build_prep(Transform overworld, GameObject core, SceneObjectSwapperAccScript acc)
    {
        prep = child("CombatPrep", overworld, false).AddComponent<CombatPrepWindow>();
        Transform t = prep.transform;
        prep.generalDictionary = core.GetComponent<GeneralDictionary>();
        prep.unitDictionary = core.GetComponent<UnitDictionary>();
        prep.sceneSwapperAcc = acc;
        prep.generalPortraitDisplay = image("PlayerGeneral", t);
        prep.enemyGeneralPortrait = image("EnemyGeneral", t);
        slider(prep.generalPortraitDisplay.gameObject);
        slider(prep.enemyGeneralPortrait.gameObject);
        prep.playerUnitDisplay = child("PlayerUnits", t);
        slider(prep.playerUnitDisplay);
        prep.cardHolder = child("Cards", prep.playerUnitDisplay.transform);
        // The prep window's cards are instantiated from this small card asset and placed under
        // Cards.
        prep.cardPrefab = small_card();
        prep.playerLevelDisplay = label("PlayerLevel", t);
        prep.playerGeneralName = label("PlayerName", t);
        prep.enemyGeneralName = label("EnemyName", t);
        prep.enemyGeneralLevel = label("EnemyLevel", t);
        prep.oilReqDisplay = label("OilCost", t);
        prep.stageName = label("StageName", t);
        prep.notEnoughOilDisplay = image("NotEnoughOil", t).gameObject;
        prep.notEnoughOilWindow = popup("NotEnoughOilWindow", t);
        prep.collectionFullPopup = popup("CollectionFullPopup", t);
        prep.itemFullPopup = popup("ItemFullPopup", t);
        // Two ability slots; slotAcc holds each slot's index, 0 or 1, and the slot's image is the
        // one its button carries.
        prep.abilityEquipButtons = new AbilityEquipButton[2];
        for (int i = 0; i < 2; i++)
        {
            var slot = prep.abilityEquipButtons[i] = button("AbilitySlot" + (i + 1), t).gameObject.AddComponent<AbilityEquipButton>();
            slot.slotAcc = i;
            slot.abilityImage = slot.GetComponent<Image>();
            slot.abilityStackCount = label("Uses", slot.transform);
            slot.slotEmpty = Sprite.CreateBlank("AbilityEmpty");
        }
        // The start button carries its own Image and the repair popup it can show.
        prep.battleStartButton = part<BattleStartButton>("BattleStartButton", t);
        prep.battleStartButton.gameObject.AddComponent<Image>();
        prep.battleStartButton.repairUnitPopup = popup("RepairUnitPopup", t);
        button("CloseButton", t, prep, "disable_window");
        // build_rental both sets the static rental field and returns its object, so the prep
        // window and other files reach the same window.
        prep.friendWindow = build_rental(t, acc);
    }

    // A message popup, hidden until shown, closed by its button
    static GameObject popup(string name, Transform parent)
    {
        // The popup is hidden once its close button is wired, and that button hides it again.
        var p = child(name, parent);
        button("CloseButton", p.transform, p, "SetActive", false);
        p.SetActive(false);
        return p;
    }

    static GameObject build_rental(Transform parent, SceneObjectSwapperAccScript acc)
    {
        rental = child("FriendTankRent", parent, false).AddComponent<FriendTankRentWindow>();
        rental.sceneSwapper = acc;
        rental.windowDisplay = child("Window", rental.transform, false);
        rental.cardPrefabHolder = child("Friends", rental.windowDisplay.transform);
        // Rental rows are built with the select button, not the delete button.
        rental.friendCardPrefab = friend_row(true);
        button("SkipButton", rental.windowDisplay.transform, rental, "skip_friend_select");
        return rental.gameObject;
    }

    // A friend's row: in the rental its button brings the friend's tank, in the friend list it asks to delete the friend
    public static GameObject friend_row(bool rental)
    {
        // Each call builds a separate asset, so the rental and the friend list get different
        // prefabs from the same layout.
        return Engine.BuildAsset(() =>
        {
            var row = new GameObject("FriendRow").AddComponent<FriendDisplay>();
            row.userName = label("UserName", row.transform);
            row.tankLevel = label("TankLevel", row.transform);
            row.lastLogin = label("LastLogin", row.transform);
            row.tankPortrait = image("TankPortrait", row.transform);
            if (rental) button("SelectButton", row.transform, row, "select_friend_tank");
            else button("DeleteButton", row.transform, row, "delete_friend");
            return row.gameObject;
        });
    }

    // A unit's small card (SmallCardDisplay): background, frame, portrait, type, cost, level, rarity, items, repair
    public static GameObject small_card() { return Engine.BuildAsset(() => small_card(null).gameObject); }

    public static SmallCardDisplay small_card(Transform parent)
    {
        var card = part<SmallCardDisplay>("SmallCard", parent);
        Transform t = card.transform;
        card.unitBGDisplay = image("Background", t);
        // Each sprite set here holds five sprites.
        card.unitBG = Ui.sprites("CardBG", 5);
        card.unitFrameDisplay = image("Frame", t);
        card.unitFrame = Ui.sprites("CardFrame", 5);
        card.unitPortraitDisplay = image("Portrait", t);
        card.unitTypeDisplay = image("Type", t);
        card.unitType = Ui.sprites("UnitType", 5);
        card.unitCostTextDisplay = label("Cost", t);
        card.levelDisplay = label("Level", t);
        card.unitRarityDisplay = image("Rarity", t);
        card.unitRaritySprites = Ui.sprites("Rarity", 5);
        card.selectedIcon = child("Selected", t, false);
        card.levelUpObj = child("LevelUp", t, false);
        card.equippedIndicator = child("Equipped", t, false);
        // Three item indicators, matched by three colours in itemTypeColor below.
        card.itemIndicators = new Image[3];
        for (int i = 0; i < 3; i++) card.itemIndicators[i] = image("Item" + i, t);
        card.itemTypeColor = new[] { Color.white, Color.white, Color.white };
        // The destroyed overlay is hidden at build; the repair time display is placed inside it,
        // so it shows only with the overlay.
        card.destroyedCard = child("Destroyed", t, false);
        card.timeSpanDisplay = part<TimeSpanDisplay>("RepairTime", card.destroyedCard.transform);
        card.timeSpanDisplay.timeDisplay = card.timeSpanDisplay.gameObject.AddComponent<TextMeshProUGUI>();
        return card;
    }
}
