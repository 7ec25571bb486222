// The screens of the player's cards, as templates (prefabs) the navigator makes each screen from on every visit:
// the army (ArmyEquipWindow: the deck and the reserves, sorting, the card popup, tank details, repair all),
// the unit upgrade (UpgradeScreen with its UpgradingAnimation), the collection (CollectionScreenInitialize,
// TankPageDisplay, ExpandCollectionBtn) and the recycling (RecycleWindow). Each has a back button.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder wraps its work in Engine.BuildAsset, so the lambda builds a template object; acc is
/// the swapper that the back, recycle and popup buttons call.
/// </summary>
public static class ArmyScreens
{
    public static GameObject build_army_screen(SceneObjectSwapperAccScript acc)
    {
        return Engine.BuildAsset(() =>
        {
            var s = new GameObject("ArmyScreen");
            var w = s.AddComponent<ArmyEquipWindow>();
            w.sceneSwapperAcc = acc;
            Ui.button("BackButton", s, w, "back_button_handler");
            // The army card template has no parent and is built with equip true, so every copy
            // carries SmallCardEquip and selects itself when clicked.
            w.smallCardPrefab = Cards.full_card("ArmyCard", null, true).gameObject;
            w.deckCardHolder = Ui.obj("Deck", s);
            w.collectionCardHolder = Ui.obj("Reserves", s);
            w.tankReservesCount = Ui.tmp("ReservesCount", s);
            w.scrollbar = Ui.obj("Scrollbar", s);
            // Four sort buttons, Sort-1 to Sort2. Each one gets its mode as a value at the moment
            // it is wired, so -1 stays with Sort-1 after the loop variable moves on. Each button
            // also calls reinitialize_current_screen after set_sort_option.
            for (int mode = -1; mode <= 2; mode++)
            {
                Ui.on(Ui.button("Sort" + mode, s, w, "set_sort_option", mode), w, "reinitialize_current_screen");
            }
            Ui.button("RecycleButton", s, acc, "switch_to_recycle");
            w.duplicateUnitPopup = Ui.window("DuplicateUnit", s);
            // The details window and the card popup are children of the screen. Passing w to
            // equip_popup also fills w.addCardButton and w.cardNotAvailableMsg, so this call has
            // to come after w exists.
            w.tankDetailWindow = Cards.tank_details(s, acc);
            w.armyPopupWindow = Cards.equip_popup(s, acc, w).gameObject;

            // The repair-all button calls repair_all_card. Its confirmation window holds the
            // button wired to confirm_repair and the currency and metal cost texts.
            var repair = Ui.obj("RepairAllButton", s).AddComponent<RepairAllCardButton>();
            Ui.on(repair.gameObject.AddComponent<Button>(), repair, "repair_all_card");
            repair.repairConfirmWindow = Ui.window("RepairAllConfirm", s);
            repair.confirmRepairButton = Ui.button("ConfirmButton", repair.repairConfirmWindow, repair, "confirm_repair");
            repair.currencyResourceDisplay = Ui.tmp("CurrencyCost", repair.repairConfirmWindow);
            repair.metalResourceDisplay = Ui.tmp("MetalCost", repair.repairConfirmWindow);
            return s;
        });
    }

    public static GameObject build_upgrade_screen(SceneObjectSwapperAccScript acc)
    {
        return Engine.BuildAsset(() =>
        {
            var s = new GameObject("UpgradeScreen");
            var u = s.AddComponent<UpgradeScreen>();
            u.sceneSwapper = acc;
            Ui.button("BackButton", s, u, "back_button_handler");
            // The main card is a full card built with equip false, so it has no SmallCardEquip
            // click. The grid cards come from a small-card template that has no parent.
            u.mainCardDisplay = Cards.full_card("MainCard", s, false);
            u.smallCardPrefab = Cards.small_card("UpgradeCard", null).gameObject;
            u.smallCardGrid = Ui.obj("Cards", s);
            u.experienceRequirement = Ui.tmp("XPRequirement", s);
            u.potentialGain = Ui.tmp("PotentialGain", s);
            u.popupCurrency = Ui.tmp("CurrencyCost", s);
            u.popupXP = Ui.tmp("XPGain", s);
            u.xpBar = Ui.bar("XPBar", s);
            // Eight texts, Stat0 to Stat7, are mapped by index to statHP, statRANG, statACC,
            // statCRT, statCRTChance, statMOV, statEVA and statDMG in that order, so reordering
            // either list changes which value shows in which text.
            var stats = Ui.tmps("Stat", s, 8);
            u.statHP = stats[0]; u.statRANG = stats[1]; u.statACC = stats[2]; u.statCRT = stats[3];
            u.statCRTChance = stats[4]; u.statMOV = stats[5]; u.statEVA = stats[6]; u.statDMG = stats[7];
            // The upgrade button runs kill_cards. buttonText is its caption, the first
            // TextMeshProUGUI that GetComponentInChildren finds under the button.
            u.upgradeButton = Ui.labelled("UpgradeButton", s, "Upgrade", u, "kill_cards");
            u.buttonText = u.upgradeButton.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            u.notEnoughResourcePopup = Ui.window("NotEnoughCurrency", s);
            // The list of card objects starts empty.
            u.cardObjects = new List<GameObject>();
            u.upgradeAnim = upgrading_animation(s, u);
            return s;
        });
    }

    // The feeding animation: the fed cards fly into the unit, then its XP bar fills; taps speed it up and close it
    static UpgradingAnimation upgrading_animation(GameObject parent, UpgradeScreen screen)
    {
        GameObject go = Ui.obj("UpgradingAnimation", parent, false);
        var a = go.AddComponent<UpgradingAnimation>();
        // A tap anywhere on the animation object calls speed_up.
        Ui.on(go.AddComponent<Button>(), a, "speed_up");
        a.upgradeScreen = screen;
        a.cardAcceleration = 2f;
        a.shakeMagnitude = 5f;
        a.popper = go.AddComponent<ObjectScalePopper>();
        a.particleCardSpawn = Ui.effect("CardSpawnParticles");
        a.particleStars = Ui.effect("StarParticles");
        a.particleLevelup = Ui.obj("LevelUpParticles", go, false);
        a.sfxLevel = Ui.sound(go, "LevelUp");
        a.mainPortrait = Ui.image("Portrait", go);
        a.centerPiece = Ui.obj("Center", go);
        a.bar = Ui.bar("XPBar", go);
        a.levelText = Ui.tmp("Level", go);
        a.levelUp = Ui.obj("LevelUp", go, false);
        // Ten fed-card slots, FedCard0 to FedCard9, sit in a row one unit apart at y -3, so
        // FedCard0 is at x -3 and FedCard9 at x 6. Each has a CanvasGroup, which lets the whole
        // card's alpha be set at once, plus its own hit sound and a display using the same
        // five-entry sprite sets as the grid cards.
        a.cards = Enumerable.Range(0, 10).Select(i =>
        {
            GameObject card = Ui.obj("FedCard" + i, go, false);
            card.transform.localPosition = new Vector3(-3 + i, -3, 0);
            card.AddComponent<CanvasGroup>();
            Ui.sound(card, "CardHit");
            var d = card.AddComponent<UpgradeSmallDisplay>();
            d.unitBGDisplay = card.AddComponent<Image>();
            d.unitBG = Ui.sprites("SmallBackground", 5);
            d.unitFrameDisplay = Ui.image("Frame", card);
            d.unitFrame = Ui.sprites("Frame", 5);
            d.unitPortraitDisplay = Ui.image("Portrait", card);
            d.unitTypeDisplay = Ui.image("Type", card);
            d.unitType = Ui.sprites("Type", 5);
            d.unitCostTextDisplay = Ui.tmp("Cost", card);
            d.levelDisplay = Ui.tmp("Level", card);
            d.unitRarityDisplay = Ui.image("Rarity", card);
            d.unitRaritySprites = Ui.sprites("Rarity", 5);
            return card;
        }).ToList();
        return a;
    }

    public static GameObject build_collection_screen(SceneObjectSwapperAccScript acc)
    {
        return Engine.BuildAsset(() =>
        {
            var s = new GameObject("CollectionScreen");
            Ui.button("BackButton", s, acc, "switch_to_ov_screen");
            // The page display's reserves text is also given to the expand button as reservesText,
            // so both components write the same label.
            var pages = Ui.obj("TankPages", s).AddComponent<TankPageDisplay>();
            pages.smallCardPrefab = Cards.small_card("CollectionCard", null).gameObject;
            pages.gridRef = Ui.obj("Cards", pages.gameObject);
            pages.leftFlipButton = Ui.button("PageLeft", pages.gameObject, pages, "PageFlipLeft").gameObject;
            pages.rightFlipButton = Ui.button("PageRight", pages.gameObject, pages, "PageFlipRight").gameObject;
            pages.tankReservesCount = Ui.tmp("ReservesCount", pages.gameObject);
            pages.pageNumber = Ui.tmp("PageNumber", pages.gameObject);

            var expand = Ui.obj("ExpandButton", s).AddComponent<ExpandCollectionBtn>();
            expand.reservesText = pages.tankReservesCount;
            Ui.on(expand.gameObject.AddComponent<Button>(), expand, "press_button");

            // The screen component is added after the page display exists and is handed it. Its
            // popup gets a null army window, so it is built with the upgrade button only.
            var screen = s.AddComponent<CollectionScreenInitialize>();
            screen.tankPages = pages;
            screen.sceneSwapper = acc;
            screen.cardPopup = Cards.equip_popup(s, acc, null);
            return s;
        });
    }

    public static GameObject build_recycle_screen(SceneObjectSwapperAccScript acc)
    {
        return Engine.BuildAsset(() =>
        {
            var s = new GameObject("RecycleScreen");
            var r = s.AddComponent<RecycleWindow>();
            Ui.button("BackButton", s, acc, "switch_to_ov_screen");
            // Built with recycle true, so every recycle card has a RecycleCard that marks
            // selection with the card's Selected icon; the item template is a separate unparented
            // object.
            r.smallCardPrefab = Cards.small_card("RecycleCard", null, true).gameObject;
            r.itemDisplayPrefab = Cards.item_display();
            r.cardHolder = Ui.obj("Cards", s);
            r.currencyDisplay = Ui.tmp("CurrencyGain", s);
            r.blueprintDisplay = Ui.tmp("BlueprintGain", s);
            // The blueprint floater's text is a child of the floater, set to fade over 1.5 with
            // speed 2 and to float a distance of 1.
            r.blueprintGained = Ui.obj("BlueprintFloater", s).AddComponent<TextFloater>();
            r.blueprintGained.words = Ui.tmp("Text", r.blueprintGained.gameObject);
            r.blueprintGained.fadeTime = 1.5f;
            r.blueprintGained.fadeSpeed = 2f;
            r.blueprintGained.floatDist = 1f;
            r.totalBlueprints = Ui.tmp("Blueprints", s);
            r.armyItemCount = Ui.tmp("Count", s);
            Ui.button("UnitsTab", s, r, "display_unit_list");
            Ui.button("ItemsTab", s, r, "display_item_list");
            // Selling takes two steps. SellButton only activates SellConfirm, whose confirm button
            // runs confirm_sale and then deactivates the confirmation again.
            GameObject confirm = Ui.window("SellConfirm", s);
            r.confirmPrompt = Ui.tmp("Prompt", confirm);
            Ui.on(Ui.button("ConfirmButton", confirm, r, "confirm_sale"), confirm, "SetActive", false);
            r.sellButton = Ui.button("SellButton", s, confirm, "SetActive", true);
            return s;
        });
    }
}
