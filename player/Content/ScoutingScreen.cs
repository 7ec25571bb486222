// The scouting screen's template: ScoutingSystem (its required UIScreenSwapper beside it, unused) with one slot
// (ScoutingUnitHandler prefab) per scouting slot, the reserve list to send a tank from (ScoutingTankSelection),
// the events' texts (ScoutingEventHandler), the journal (ScoutingJournal), the rewards' show (ScoutingGetRewards)
// and the drop table of the items a scout brings back (CombatDrop). A back button returns to the overworld.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scouting screen as a template, and build_scouting_screen hands back the screen. Its
/// helper methods make the slot template, the event texts, the journal and the rewards display, and
/// each returns the component that ScoutingSystem is given. The slot template from slot() gets no
/// parent here; scoutPrefabParent holds the separate Slots object. The tank selection, the journal
/// and the rewards background start inactive. Most buttons call methods, by name, on the component
/// that owns them.
/// </summary>
public static class ScoutingScreen
{
    public static GameObject build_scouting_screen(SceneObjectSwapperAccScript acc)
    {
        return Engine.BuildAsset(() =>
        {
            var s = new GameObject("ScoutingScreen");
            var system = s.AddComponent<ScoutingSystem>();
            Ui.button("BackButton", s, acc, "switch_to_ov_screen");
            // Ui.tmp is given the text to display; the description is stored as its GameObject.
            system.scoutingDescription = Ui.tmp("Description", s, "Send a unit from your reserves to scout.").gameObject;
            system.scoutPrefab = slot();
            system.scoutPrefabParent = Ui.obj("Slots", s);
            system.scoutingEvents = events(s);
            // The weights add up to 10. If drops are drawn in proportion to weight, each T1 part
            // comes up 3 times in 10 and BT_7 once in 10.
            system.table = Ui.obj("DropTable", s).AddComponent<CombatDrop>();
            system.table.dropTable = new List<CombatDrop.DropEntry>
            {
                new CombatDrop.DropEntry { dropID = "Gun_T1", dropWeight = 3 },
                new CombatDrop.DropEntry { dropID = "Armor_T1", dropWeight = 3 },
                new CombatDrop.DropEntry { dropID = "Engine_T1", dropWeight = 3 },
                new CombatDrop.DropEntry { dropID = "BT_7", dropWeight = 1 },
            };

            // The selection window starts inactive, and its close button calls deactivate_screen
            // on it.
            var select = Ui.obj("TankSelection", s, false).AddComponent<ScoutingTankSelection>();
            select.unitSlider = Ui.obj("UnitList", select.gameObject).AddComponent<TransformSlider>();
            // The card grid sits inside the sliding unit list, so it moves with the list.
            select.grid = Ui.obj("Cards", select.unitSlider.gameObject);
            // The card template comes from Cards.small_card with no parent, and only its
            // GameObject is kept.
            select.smallCardPrefab = Cards.small_card("ScoutCard", null).gameObject;
            Ui.button("CloseButton", select.gameObject, select, "deactivate_screen");
            system.tankSelect = select;

            system.scoutingJournal = journal(s);
            system.scoutingRewards = rewards(s);
            return s;
        });
    }

    // A scouting slot: locked (unlock for credits), empty (pick a tank), or its tank's card, durability and state button
    static GameObject slot()
    {
        var go = new GameObject("ScoutSlot");
        var h = go.AddComponent<ScoutingUnitHandler>();
        // The slot's own Button is the one Ui.on returns, stored as slotSelectionBtn.
        h.slotSelectionBtn = Ui.on(go.AddComponent<Button>(), h, "select_slot");
        h.selectTankText = Ui.tmp("SelectText", go);
        h.emptyPortraitSelection = Ui.button("EmptyPortrait", go, h, "select_scout_from_tanklist");
        h.timeSpanDisplay = Ui.timer("Time", go);
        h.description = Ui.tmp("State", go);

        // The card's background image sits on the card object itself. Each display here is paired
        // with its own set of five blank sprites.
        h.smallCard = Ui.obj("Card", go);
        h.unitBGDisplay = h.smallCard.AddComponent<Image>();
        h.unitBG = Ui.sprites("SmallBackground", 5);
        h.unitFrameDisplay = Ui.image("Frame", h.smallCard);
        h.unitFrame = Ui.sprites("Frame", 5);
        h.unitPortraitDisplay = Ui.image("Portrait", h.smallCard);
        h.unitTypeDisplay = Ui.image("Type", h.smallCard);
        h.unitType = Ui.sprites("Type", 5);
        h.unitCostTextDisplay = Ui.tmp("Cost", h.smallCard);
        h.levelDisplay = Ui.tmp("Level", h.smallCard);
        h.unitRarityDisplay = Ui.image("Rarity", h.smallCard);
        h.unitRaritySprites = Ui.sprites("Rarity", 5);

        h.scoutDetails = Ui.obj("Details", go);
        h.tanksName = Ui.tmp("Name", h.scoutDetails);
        h.durability = Ui.tmp("Durability", h.scoutDetails);
        h.dps = Ui.tmp("DPS", h.scoutDetails);
        // Ui.labelled gives the deploy button the text Deploy and binds it to
        // handle_deploy_button.
        h.deployButton = Ui.labelled("DeployButton", h.scoutDetails, "Deploy", h, "handle_deploy_button");

        h.unlockSlotWarning = Ui.popup("UnlockWarning", go);
        // The unlock button toggles the warning through its TargetScaleModifier, so this relies on
        // Ui.popup giving the popup one; otherwise GetComponent returns null.
        h.unlockSlotButton = Ui.button("UnlockButton", go, h.unlockSlotWarning.GetComponent<TargetScaleModifier>(), "toggle_popup");
        // The unlock cost text is a child of the unlock button.
        h.unlockCostText = Ui.tmp("UnlockCost", h.unlockSlotButton.gameObject);
        Ui.button("ConfirmButton", h.unlockSlotWarning, h, "unlock_scouting_slot");
        h.deployWindow = Ui.popup("DeployConfirm", go);
        Ui.button("ConfirmButton", h.deployWindow, h, "deploy_card");
        h.retrieveWindow = Ui.popup("RetrieveConfirm", go);
        Ui.button("ConfirmButton", h.retrieveWindow, h, "retrieve_card");
        h.reviveWindow = Ui.popup("ReviveConfirm", go);
        // The revive cost text is a child of the revive button; the cores button beside it calls
        // revive_with_cores instead.
        h.reviveCostText = Ui.tmp("Cost", Ui.button("ReviveButton", h.reviveWindow, h, "revive_card").gameObject);
        Ui.button("ReviveWithCoresButton", h.reviveWindow, h, "revive_with_cores");
        return go;
    }

    static ScoutingEventHandler events(GameObject parent)
    {
        var e = Ui.obj("Events", parent).AddComponent<ScoutingEventHandler>();
        // Ten event kinds, each holding one or two texts.
        e.oilEvents = new[] { "Found an abandoned fuel depot.", "Siphoned fuel from a wrecked truck." };
        e.metalEvents = new[] { "Salvaged scrap from a burnt-out tank.", "Found steel plates by the railway." };
        e.currencyEvents = new[] { "Traded with the villagers.", "Found a cash box in a ruined bank." };
        e.coreEvents = new[] { "Recovered a power core from a crater." };
        e.itemEvents = new[] { "Found a crate of spare parts." };
        e.battleEvents = new[] { "Ran into an enemy patrol.", "Ambushed at a river crossing." };
        e.deathEvents = new[] { "Too damaged to go on. Waiting for rescue." };
        e.hurtEvents = new[] { "Drove over a mine.", "Hit by a sniper." };
        e.fluffEvents = new[] { "Quiet road. Nothing to report.", "Stopped to fix a track." };
        e.returnEvents = new[] { "Back at base!" };
        return e;
    }

    static ScoutingJournal journal(GameObject parent)
    {
        // The journal starts inactive.
        var j = Ui.obj("Journal", parent, false).AddComponent<ScoutingJournal>();
        GameObject go = j.gameObject;
        j.nameText = Ui.tmp("Name", go);
        j.durabilityText = Ui.tmp("Durability", go);
        // Four item slots, ItemSlot0 to ItemSlot3, each with an Item image inside it.
        j.itemSlots = Enumerable.Range(0, 4).Select(i => { GameObject slot = Ui.obj("ItemSlot" + i, go); Ui.image("Item", slot); return slot; }).ToArray();
        j.oilAmt = Ui.tmp("Oil", go);
        j.metalAmt = Ui.tmp("Metal", go);
        j.currencyAmt = Ui.tmp("Currency", go);
        j.coreAmt = Ui.tmp("Cores", go);
        j.scrollRect = Ui.obj("Entries", go).AddComponent<ScrollRect>();
        // journalParent is the same object as the scroll rect.
        j.journalParent = j.scrollRect.gameObject;
        // The entry template is a bare object with only a TextMeshPro label.
        j.journalEntryPrefab = new GameObject("JournalEntry");
        j.journalEntryPrefab.AddComponent<TMPro.TextMeshProUGUI>();
        j.modelParent = Ui.obj("Model", go);
        return j;
    }

    static ScoutingGetRewards rewards(GameObject parent)
    {
        var r = Ui.obj("Rewards", parent).AddComponent<ScoutingGetRewards>();
        GameObject go = r.gameObject;
        // The background starts inactive and fades over 0.3 seconds through its PopupHandler.
        r.blackBG = Ui.obj("Background", go, false).AddComponent<PopupHandler>();
        r.blackBG.fadeTime = 0.3f;
        Ui.button("CloseButton", r.blackBG.gameObject, r, "close_rewards");
        // Everything built below goes under the background, so it stays hidden along with it.
        GameObject show = r.blackBG.gameObject;
        r.portraitSlider = Ui.obj("Portrait", show).AddComponent<TransformSlider>();
        r.fullPortrait = r.portraitSlider.gameObject.AddComponent<Image>();
        r.missionCompleteText = Ui.tmp("MissionComplete", show, "Mission Complete").gameObject.AddComponent<TransformSlider>();
        r.oilObj = Ui.obj("Oil", show).AddComponent<TransformSlider>();
        r.oilNum = Ui.tmp("Amount", r.oilObj.gameObject);
        r.metalObj = Ui.obj("Metal", show).AddComponent<TransformSlider>();
        r.metalNum = Ui.tmp("Amount", r.metalObj.gameObject);
        r.currencyObj = Ui.obj("Currency", show).AddComponent<TransformSlider>();
        r.currencyNum = Ui.tmp("Amount", r.currencyObj.gameObject);
        r.coreObj = Ui.obj("Cores", show).AddComponent<TransformSlider>();
        r.coreNum = Ui.tmp("Amount", r.coreObj.gameObject);
        // Four item objects, each inactive, with an image and an ObjectScalePopper; the array
        // keeps the poppers.
        r.itemObj = Enumerable.Range(0, 4).Select(i =>
        {
            GameObject item = Ui.obj("Item" + i, show, false);
            item.AddComponent<Image>();
            return item.AddComponent<ObjectScalePopper>();
        }).ToArray();
        // Three sound sources on the rewards object, plus two effects built by Ui.effect.
        r.victoryJingle = Ui.sound(go, "VictoryJingle");
        r.woosh = Ui.sound(go, "Woosh");
        r.itemImpact = Ui.sound(go, "ItemImpact");
        r.portraitParticles = Ui.effect("PortraitStars");
        r.itemParticles = Ui.effect("ItemFlash");
        return r;
    }
}
