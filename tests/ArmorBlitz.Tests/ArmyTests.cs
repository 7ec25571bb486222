/*
 * Drives the army, collection, upgrade, recycle, item detail, ability and shop screens as a player
 * would, then checks the resulting UserData and on-screen text. Most facts build a loaded
 * overworld with NewPlayer or a named, saved player with Session. They open screens with Open,
 * which clicks and then waits for the navigator, and they press buttons with Click. Click goes
 * through Button.OnPointerClick, so a hidden or non-interactable button does nothing. Between
 * clicks the facts run engine frames or seconds so that coroutines, animations and countdowns
 * finish before the next assertion. Most facts end by asserting that no script threw.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 8's card, item and shop jobs (18-24), each started from its screen as the navigator opens it, the
// buttons clicked as the player clicks them; and the rules they rest on (sort orders, repair cost, XP to level).
public class ArmyTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each fact, so this constructor gives every test
    /// its own new game before anything else runs.
    /// </summary>
    public ArmyTests() { GameSession.new_game(); }

    // The loaded overworld with a new player's data, as the loading sequence makes them (unit dictionary,
    // TempUserDataGenerator), tutorial over
    internal static UIScreenSwapper NewPlayer()
    {
        // The unit dictionary is initialised before create_user_data runs, matching the order the
        // loading sequence uses.
        UIScreenSwapper swapper = NavigationTests.LoadedOverworld();
        OverworldScene.core.GetComponent<UnitDictionary>().initialize_game_loading();
        OverworldScene.core.GetComponent<TempUserDataGenerator>().create_user_data();
        // An empty tutorial message and a new blueprint tracker clear what earlier state may have
        // left. The recycle fact relies on the blueprint count then coming only from its own sale.
        OVTutorialSystem.tutorialSystemMessage = "";
        UserData.blueprint = new UserData.ResourceTracker();
        return swapper;
    }

    // Clicks, then runs until the navigator shows the screen behind open doors
    internal static Transform Open(UIScreenSwapper swapper, Action click, string screen)
    {
        // The click runs first. The wait then needs three things at once: a current screen, whose
        // name is the screen's name plus the "(Clone)" suffix an instantiated copy gets, and a
        // loading screen that is not closed.
        click();
        // RunUntil gives up at its limit of 600. The failure message then joins every collected
        // script exception, so a screen that never opens shows what threw.
        Assert.True(Engine.RunUntil(() => swapper.curScreen != null && swapper.curScreen.name == screen + "(Clone)" && !swapper.loadingScreen.closed, 600), string.Join("\n", Engine.scriptExceptions));
        // Twenty more frames let the new screen finish setting up before the caller searches its
        // children.
        Engine.RunFrames(20);
        return swapper.curScreen.transform;
    }

    /// <summary>
    /// The click goes straight to the button with no pointer data. Button invokes onClick only when
    /// it is active, enabled and interactable, so clicking a hidden or disabled button does nothing
    /// rather than failing.
    /// </summary>
    internal static void Click(GameObject button) { button.GetComponent<Button>().OnPointerClick(null); }
    /// <summary>
    /// The path is a Transform.Find path relative to root, such as "CardPopup/UpgradeButton". A
    /// wrong path gives null, and the .gameObject access then throws and fails the test.
    /// </summary>
    internal static void Click(Transform root, string path) { Click(root.Find(path).gameObject); }

    // The army's cards (not the empty one) and their names
    static FullCardDisplay[] Cards(Transform holder)
    {
        // Each child of the holder is read as a card. The one whose cardInfoDisplay is inactive is
        // the empty add-card slot and is left out, so the result keeps the holder's child order of
        // real cards only.
        return holder.Cast<Transform>().Select(c => c.GetComponent<FullCardDisplay>()).Where(c => c.cardInfoDisplay.activeSelf).ToArray();
    }
    static string[] Names(Transform holder) { return Cards(holder).Select(c => c.unitNameDisplay.text).ToArray(); }
    /// <summary>
    /// First throws when no card shows this name, so a missing card fails the test at the lookup.
    /// </summary>
    static GameObject Card(Transform holder, string name) { return Cards(holder).First(c => c.unitNameDisplay.text == name).gameObject; }

    static void Destroyed(int card, double seconds)
    {
        // Marks the deck entry at this index as destroyed, with its repair due the given number of
        // seconds from now in UTC, kept in the game's own time structure.
        var deck = UserData.generals[0].equippedSaveData;
        UserData.TankSaveData tank = deck[card];
        tank.tankDestroyed = true;
        tank.repairFinishedTime = CustomTimer.convert_to_my_structure(DateTime.UtcNow.AddSeconds(seconds));
        // The edited entry is stored back at its index so the deck holds the change, not just the
        // local variable.
        deck[card] = tank;
    }

    /// <summary>
    /// Cost texts carry a leading minus, e.g. "-60". Trimming '-' leaves "60" for int.Parse, so the
    /// amount returned is positive.
    /// </summary>
    static int Amount(Transform t) { return int.Parse(t.GetComponentInChildren<TextMeshProUGUI>().text.Trim('-')); }

    [Fact]
    public void Job18_army_lists_and_sorts_the_deck_adds_swaps_removes_and_repairs_cards()
    {
        UIScreenSwapper swapper = NewPlayer();
        // These three tanks are reserves, not deck cards. The deck holds the player's own three
        // units, and "Reserves: 3/50" counts these three.
        foreach (string id in new[] { "Tiger_I", "BT_7", "KV_1" }) UserData.tankList.Add(UserData.create_new_tank(id, 3));
        // The Sherman (index 1) stays destroyed for an hour and the Priest (index 2) for three
        // seconds. The Priest's countdown can be watched to its end while the Sherman still has to
        // be paid for.
        Destroyed(1, 3600);
        Destroyed(2, 3);
        Transform army = Open(swapper, () => Click(Navigation.menu.armyButton), "ArmyScreen");
        Transform deck = army.Find("Deck");
        Assert.Equal(new[] { "M5 Stuart", "M4 Sherman", "M7 Priest" }, Names(deck));
        Assert.Equal(4, deck.childCount);   // and the empty card to add one
        Assert.Equal("Reserves: 3/50", army.Find("ReservesCount").GetComponent<TextMeshProUGUI>().text);
        // Sort2 puts the Sherman before the Stuart. Sort-1 returns to list order, which the later
        // deck-order assertions rely on.
        Click(army, "Sort2");
        Engine.RunFrames(6);
        Assert.Equal(new[] { "M4 Sherman", "M5 Stuart", "M7 Priest" }, Names(deck));
        Click(army, "Sort-1");
        Engine.RunFrames(6);

        // the repair countdown ends: the card is repaired
        Assert.True(Card(deck, "M7 Priest").GetComponent<FullCardDisplay>().repairObj.activeSelf);
        // Waits, with a limit of 6, for the three-second repair to clear on its own. One more
        // frame then lets the card hide its repair marker.
        Assert.True(GameSession.run_until(() => !UserData.generals[0].equippedSaveData[2].tankDestroyed, 6));
        Engine.RunFrame();
        Assert.False(Card(deck, "M7 Priest").GetComponent<FullCardDisplay>().repairObj.activeSelf);

        // repaired now for its cost
        int currency = UserData.currency.curResourceCount, metal = UserData.metal.curResourceCount;
        // Clicking the destroyed Sherman opens the card popup with its costs. Exactly those
        // amounts must leave the resources after RepairButton.
        Click(Card(deck, "M4 Sherman"));
        Transform popup = army.Find("CardPopup");
        Assert.True(popup.gameObject.activeSelf);
        int currencyCost = Amount(popup.Find("CurrencyCost")), metalCost = Amount(popup.Find("MetalCost"));
        Assert.True(currencyCost > 0 && metalCost > 0);
        Click(popup, "RepairButton");
        // The repair takes effect on the click itself, with no frames run.
        Assert.False(UserData.generals[0].equippedSaveData[1].tankDestroyed);
        Assert.Equal(currency - currencyCost, UserData.currency.curResourceCount);
        Assert.Equal(metal - metalCost, UserData.metal.curResourceCount);

        // all repaired at once
        Destroyed(0, 3600);
        Destroyed(1, 1800);
        currency = UserData.currency.curResourceCount;
        // The Stuart is destroyed for an hour and the Sherman for half an hour. The repair-all
        // confirm shows one credit total for both, and ConfirmButton pays it, repairs every deck
        // entry and hides the confirm.
        Click(army, "RepairAllButton");
        Transform confirm = army.Find("RepairAllConfirm");
        currencyCost = Amount(confirm.Find("CurrencyCost"));
        Click(confirm, "ConfirmButton");
        Assert.Equal(currency - currencyCost, UserData.currency.curResourceCount);
        Assert.DoesNotContain(UserData.generals[0].equippedSaveData, t => t.tankDestroyed);
        Assert.False(confirm.gameObject.activeSelf);

        // added to the empty slot, twice, from the reserves
        for (int i = 0; i < 2; i++)
        {
            // The deck's last child is the empty card. Clicking it and then a reserve appends that
            // reserve to the deck: first the Tiger I, then the BT-7, giving five cards with the
            // starting three.
            Click(deck.GetChild(deck.childCount - 1).gameObject);
            Engine.RunFrames(2);
            Click(Card(army.Find("Reserves"), i == 0 ? "Tiger I" : "BT-7"));
            Engine.RunFrames(8);
        }
        Assert.Equal(new[] { "M5 Stuart", "M4 Sherman", "M7 Priest", "Tiger I", "BT-7" }, Names(deck));
        // swapped with a reserve
        Click(Card(deck, "M5 Stuart"));
        // Swapping puts the KV-1 in the Stuart's place at the front and sends the Stuart to the
        // reserves. The reserves now hold only the Stuart, since the other two were moved into the
        // deck.
        Click(popup, "SwapButton");
        Engine.RunFrames(2);
        Click(Card(army.Find("Reserves"), "KV-1"));
        Engine.RunFrames(8);
        Assert.Equal("KV-1", Names(deck)[0]);
        Assert.Equal(new[] { "M5_Stuart" }, UserData.tankList.Select(t => t.tankID));
        // removed to the reserves
        Click(Card(deck, "Tiger I"));
        Click(popup, "RemoveButton");
        Engine.RunFrames(8);
        Assert.Equal(new[] { "KV-1", "M4 Sherman", "M7 Priest", "BT-7" }, Names(deck));
        Assert.Equal(new[] { "M5_Stuart", "Tiger_I" }, UserData.tankList.Select(t => t.tankID));
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Sort_orders_list_order_level_rarity_then_level_and_name_then_level()
    {
        NewPlayer();
        var tanks = new[] { ("M5_Stuart", 3), ("Tiger_I", 2), ("KV_1", 5), ("BT_7", 5), ("M5_Stuart", 4) }.Select(t => UserData.create_new_tank(t.Item1, t.Item2)).ToList();
        var window = new GameObject("Cards").AddComponent<CardManageWindow>();
        // Maps the sorted entries back to their i_cardRef, each entry's index in the given list,
        // so every expected array is an ordering of 0 to 4.
        int[] order(int mode) => window.sort_card_list(tanks, mode).Select(e => e.i_cardRef).ToArray();
        // Mode -1 keeps the list's own order.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, order(-1));
        // Mode 0 sorts by level, highest first. The two level 5 tanks keep their list order (KV-1,
        // then BT-7), followed by the level 4 Stuart, the level 3 Stuart and the level 2 Tiger I.
        Assert.Equal(new[] { 2, 3, 4, 0, 1 }, order(0));
        // Mode 1 sorts by rarity first: the Tiger I, then the KV-1, then the BT-7 and the two
        // Stuarts by level, 5, 4, 3.
        Assert.Equal(new[] { 1, 2, 3, 4, 0 }, order(1));
        // Mode 2 sorts by name, then by level within a name: BT-7, KV-1, the level 4 then the
        // level 3 Stuart, and last the Tiger I.
        Assert.Equal(new[] { 3, 2, 4, 0, 1 }, order(2));
    }

    [Fact]
    public void Repair_cost_grows_with_the_time_left_and_the_level()
    {
        NewPlayer();
        UnitData sherman = UnitDictionary.unitDictionaryRef.get_unit_data("M4_Sherman");   // rarity 2: 200 credits, 100 metal for 10 minutes
        UserData.TankSaveData tank(int level, int minutes)
        {
            UserData.TankSaveData t = UserData.create_new_tank("M4_Sherman", level);
            // Two extra seconds keep the time left from dropping below the whole minutes while the
            // cost is computed.
            t.repairFinishedTime = CustomTimer.convert_to_my_structure(DateTime.UtcNow.AddMinutes(minutes).AddSeconds(2));
            return t;
        }
        // Thirty minutes is three times the ten-minute base, so the level 50 cost is 3 × 200 = 600
        // credits and 3 × 100 = 300 metal, while ten minutes gives the base 200.
        Assert.Equal(600, RepairAllCardButton.get_repair_currency_cost(sherman, tank(50, 30)));
        Assert.Equal(300, RepairAllCardButton.get_repair_metal_cost(sherman, tank(50, 30)));
        Assert.Equal(200, RepairAllCardButton.get_repair_currency_cost(sherman, tank(50, 10)));
        // The same thirty minutes at level 1 costs 600 / 5 = 120.
        Assert.Equal(120, RepairAllCardButton.get_repair_currency_cost(sherman, tank(1, 30)));  // a level 1 tank has a fifth of the HP
    }

    // A new player named and saved on the stand-in server, in the loaded overworld
    internal static GameSession Session()
    {
        // start must succeed before the name-creation window is used. The name is typed and
        // confirmed, and SAVE_DATA must finish so the new player is saved before the test goes on.
        var game = new GameSession();
        Assert.True(game.start());
        var window = OverworldScene.nameCreationWindow.GetComponent<UserNameCreationWindow>();
        window.inputField.text = "Tester";
        window.confirm_character_creation();
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        OVTutorialSystem.tutorialSystemMessage = "";
        return game;
    }

    // The save on the server, loaded back
    internal static void LoadSaved(GameSession game)
    {
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        // The save fetched for this email and the name "Tester" is loaded over the in-memory
        // UserData, so the assertions after it check what was saved.
        UserData.load_save_file_JSON(game.server.Service.GetPlayerSaveData(UserData.userEmail, "Tester", "", "", ""));
    }

    [Fact]
    public void Job19_feeding_reserves_to_a_deck_unit_spends_credits_levels_it_removes_them_and_saves()
    {
        using (GameSession game = Session())
        {
            // Two level 1 reserves to be fed to the Stuart.
            UserData.tankList.Add(UserData.create_new_tank("BT_7", 1));
            UserData.tankList.Add(UserData.create_new_tank("Wespe", 1));
            UIScreenSwapper swapper = OverworldScene.swapper;
            Transform army = Open(swapper, () => Click(Navigation.menu.armyButton), "ArmyScreen");
            Click(Card(army.Find("Deck"), "M5 Stuart"));
            Transform upgrade = Open(swapper, () => Click(army, "CardPopup/UpgradeButton"), "UpgradeScreen");
            var screen = upgrade.GetComponent<UpgradeScreen>();
            // "0/52": the Stuart has no XP yet and needs 52 for level 2.
            Assert.Equal("0/52", screen.experienceRequirement.text);
            // Selects every listed card, here the BT-7 and the Wespe: 100 XP each makes 200, and
            // 30 credits each makes "-60".
            foreach (Transform card in upgrade.Find("Cards")) Click(card.gameObject);
            Assert.Equal("Gain +200 XP", screen.potentialGain.text);   // a level 1, rarity 1 card gives 100 XP for 30 credits
            Assert.Equal("-60", screen.popupCurrency.text);
            int currency = UserData.currency.curResourceCount;
            Click(upgrade, "UpgradeButton");
            Assert.Equal(currency - 60, UserData.currency.curResourceCount);
            Assert.Empty(UserData.tankList);
            UserData.TankSaveData fed = UserData.generals[0].equippedSaveData[0];
            // 200 XP: 52 to reach level 2 leaves 148, and 108 to reach level 3 leaves 40, short of
            // the next step, so level 3 with 40 XP.
            Assert.Equal(3, fed.level);         // 52 XP to level 2, 108 to level 3
            Assert.Equal(40, fed.experience);
            var animation = upgrade.GetComponentInChildren<UpgradingAnimation>();
            Assert.True(animation.gameObject.activeSelf);
            // After the animation, clicking it closes it and the main card shows the new level.
            Engine.RunSeconds(8);   // the fed cards fly in, then the XP bar fills
            Assert.Equal("Lv. 3", animation.levelText.text);
            Click(animation.gameObject);
            Assert.False(animation.gameObject.activeSelf);
            Assert.Equal("Lv. 3", screen.mainCardDisplay.levelDisplay.text);

            // After the reload, level 3 and empty reserves show that the feed was saved, not only
            // applied in memory.
            LoadSaved(game);
            Assert.Equal(3, UserData.generals[0].equippedSaveData[0].level);
            Assert.Empty(UserData.tankList);
            // Back returns to the army screen the upgrade screen was opened from.
            Open(swapper, () => Click(upgrade, "BackButton"), "ArmyScreen");   // back where it came from
            Assert.Empty(Engine.scriptExceptions);
        }
    }

    [Fact]
    public void Upgrading_a_reserve_unit_from_the_collection_counts_the_fed_levels_and_keeps_the_unit_shown()
    {
        UIScreenSwapper swapper = NewPlayer();
        UserData.tankList.Add(UserData.create_new_tank("M4_Sherman", 3));
        UserData.tankList.Add(UserData.create_new_tank("M5_Stuart", 1));
        UserData.tankList.Add(UserData.create_new_tank("BT_7", 1));
        Transform collection = Open(swapper, () => Click(Navigation.menu.collectionButton), "CollectionScreen");
        // Child 1 of the collection grid is the Stuart. Its upgrade screen lists the other two
        // reserves as feed, hence two cards.
        Click(collection.Find("TankPages/Cards").GetChild(1).gameObject);
        Transform upgrade = Open(swapper, () => Click(collection, "CardPopup/UpgradeButton"), "UpgradeScreen");
        var screen = upgrade.GetComponent<UpgradeScreen>();
        Transform cards = upgrade.Find("Cards");
        Assert.Equal(2, cards.childCount);
        Click(cards.GetChild(0).gameObject);    // the level 3 rarity 2 Sherman: 10% of the 190 XP it took, + 2² x 100
        Assert.Equal("Gain +419 XP", screen.potentialGain.text);
        // Adding the level 1 BT-7's 100 XP makes 419 + 100 = 519.
        Click(cards.GetChild(1).gameObject);
        Click(upgrade, "UpgradeButton");
        Assert.Equal(1, UserData.tankList.Count);
        Assert.Equal(4, UserData.tankList[0].level);     // 519 XP: 52 + 108 + 168 to level 4, 191 left
        Assert.Equal(191, UserData.tankList[0].experience);
        Engine.RunSeconds(8);
        Click(upgrade.GetComponentInChildren<UpgradingAnimation>().gameObject);
        // The screen still shows the upgraded Stuart, now at 191 of the 232 XP it needs for level
        // 5. Back then returns to the collection.
        Assert.Equal("M5 Stuart", screen.mainCardDisplay.unitNameDisplay.text);
        Assert.Equal("191/232", screen.experienceRequirement.text);
        Open(swapper, () => Click(upgrade, "BackButton"), "CollectionScreen");
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job20_selling_units_and_items_gives_credits_and_blueprints_and_removes_them()
    {
        UIScreenSwapper swapper = NewPlayer();
        foreach (var t in new[] { ("KV_1", 2), ("BT_7", 1), ("Tiger_I", 1) }) UserData.tankList.Add(UserData.create_new_tank(t.Item1, t.Item2));
        UserData.add_item(UserData.create_new_item("Gun_T1"));
        UserData.add_item(UserData.create_new_item("Armor_T2"));
        Transform army = Open(swapper, () => Click(Navigation.menu.armyButton), "ArmyScreen");
        Transform recycle = Open(swapper, () => Click(army, "RecycleButton"), "RecycleScreen");
        var window = recycle.GetComponent<RecycleWindow>();
        Transform cards = recycle.Find("Cards");
        // Selects the KV-1 (rarity 3, level 2) and the Tiger I (rarity 5, level 1): 3 × 2 × 10 +
        // 300 = 360 and 5 × 1 × 10 + 300 = 350, so 710 in all.
        Click(cards.GetChild(0).gameObject);
        Click(cards.GetChild(2).gameObject);
        Assert.Equal("710", window.currencyDisplay.text);        // rarity x level x 10 + 300 each
        // The blueprint range is 3 to 7 plus 350 to 450, which is 353 to 457. The amount given is
        // random within it, so only the range is asserted.
        Assert.Equal("353 - 457", window.blueprintDisplay.text); // 5 ± 2 for rarity 3, 400 ± 50 for rarity 5
        int currency = UserData.currency.curResourceCount;
        // SellButton only opens a confirm. The sale happens on its ConfirmButton.
        Click(recycle, "SellButton");
        Click(recycle, "SellConfirm/ConfirmButton");
        Assert.Equal(currency + 710, UserData.currency.curResourceCount);
        Assert.InRange(UserData.blueprint.curResourceCount, 353, 457);
        Assert.Equal(new[] { "BT_7" }, UserData.tankList.Select(t => t.tankID));
        // Two frames let the list rebuild to the one card left.
        Engine.RunFrames(2);
        Assert.Equal(1, cards.childCount);

        // The items tab lists both items. Selling the first, Gun_T1, for 100 brings the total gain
        // to 810 and leaves only the Armor_T2.
        Click(recycle, "ItemsTab");
        Engine.RunFrames(2);
        Assert.Equal(2, cards.childCount);
        Click(cards.GetChild(0).gameObject);
        Assert.Equal("100", window.currencyDisplay.text);
        Click(recycle, "SellButton");
        Click(recycle, "SellConfirm/ConfirmButton");
        Assert.Equal(currency + 810, UserData.currency.curResourceCount);
        Assert.Empty(UserData.OffensiveItems);
        Assert.Single(UserData.DefensiveItems);
        Assert.Empty(Engine.scriptExceptions);
    }

    /// <summary>
    /// The i-th entry in the item menu's list.
    /// </summary>
    static Transform Item(TankDetails details, int i) { return details.itemMenu.itemHolder.transform.GetChild(i); }

    [Fact]
    public void Job21_details_show_stats_with_items_equipped_replaced_and_unequipped_and_the_emblem_upgrade_gambles()
    {
        UIScreenSwapper swapper = NewPlayer();
        // Two offensive items and one defensive. The first offensive item, Gun_T1, gets one stack
        // of the ROT attribute.
        foreach (string id in new[] { "Gun_T1", "Gun_T2", "Armor_T1" }) UserData.add_item(UserData.create_new_item(id));
        UserData.OffensiveItems[0].itemAttributes.Add(new UserData.ItemAttribute { attributeID = "ROT", stackCount = 1 });
        Transform army = Open(swapper, () => Click(Navigation.menu.armyButton), "ArmyScreen");
        Click(Card(army.Find("Deck"), "M5 Stuart"));
        Click(army, "CardPopup/DetailsButton");
        Engine.RunFrames(2);
        TankDetails details = army.GetComponentInChildren<TankDetails>();
        string damage = details.damage.text, hp = details.hp.text;
        // All three items are listed before any is equipped.
        Assert.Equal(3, details.itemMenu.itemHolder.transform.childCount);

        // Equipping takes the slot, the item, then the popup's equip button, with frames between
        // them for the popups. Once equipped, Gun_T1 leaves OffensiveItems.
        Click(details.equipSlots[0].gameObject);
        Click(Item(details, 0).gameObject);
        Engine.RunFrames(10);
        Click(details.itemPopup.equipButton);
        Engine.RunFrames(10);
        Assert.Equal("Gun_T1", details.equipSlots[0].itemNameDisplay.text);
        // Damage rises and takes the modified colour, while HP stays unchanged.
        Assert.True(int.Parse(details.damage.text) > int.Parse(damage));
        Assert.Equal(details.statColorModified, details.damage.color);
        Assert.Equal(hp, details.hp.text);
        // 5/6 % of 180 is 1.5.
        Assert.Equal("181.5", details.rotation.text);     // 180, and 5/6 % more from its rotation attribute
        Assert.Equal(new[] { "Gun_T2" }, UserData.OffensiveItems.Select(i => i.itemID));

        Click(details.equipSlots[0].gameObject);    // the equipped item, then another one in its place
        Engine.RunFrames(10);
        Assert.True(details.equipPopup.unequipButton.activeSelf);
        // Picking Gun_T2 for the occupied slot and confirming the replace swaps the two guns, so
        // Gun_T1 returns to the list and Armor_T1 is untouched.
        Click(Item(details, 0).gameObject);
        Engine.RunFrames(10);
        Click(details.itemPopup.replaceButton);
        Click(details.itemPopup.replaceItemPopup.transform, "ConfirmButton");
        Engine.RunFrames(10);
        Assert.Equal("Gun_T2", details.equipSlots[0].itemNameDisplay.text);
        Assert.Equal(new[] { "Gun_T1" }, UserData.OffensiveItems.Select(i => i.itemID));
        Assert.Equal(new[] { "Armor_T1" }, UserData.DefensiveItems.Select(i => i.itemID));

        Click(details.equipSlots[0].gameObject);
        Engine.RunFrames(10);
        // Unequipping sets the slot back to "Empty", restores the damage text and colour, and
        // returns both guns to OffensiveItems.
        Click(details.equipPopup.unequipButton);
        Engine.RunFrames(10);
        Assert.Equal("Empty", details.equipSlots[0].itemNameDisplay.text);
        Assert.Equal(damage, details.damage.text);
        Assert.Equal(details.statColorOriginal, details.damage.color);
        Assert.Equal(2, UserData.OffensiveItems.Count);
        // FirstOrDefault finds no item whose id differs from "000000", so it yields a default
        // value whose itemID is null. Every item slot of the unit is therefore empty.
        Assert.Null(UserData.generals[0].equippedSaveData[0].items.FirstOrDefault(i => i.itemID != "000000").itemID);

        // the emblem upgrade: sure to succeed, then sure to fail; each try costs its price
        Click(Item(details, 0).gameObject);
        Engine.RunFrames(10);
        EmblemUpgradeWindow emblem = details.itemPopup.upgradeWindow;
        // A rate of 100 for the first try and 0 for the second fixes the random outcome: a sure
        // success, then a sure failure.
        emblem.successRates[0] = 100;
        emblem.successRates[1] = 0;
        Click(details.itemPopup.transform, "UpgradeButton");
        Assert.True(emblem.gameObject.activeSelf);
        string item = UserData.OffensiveItems[0].itemID;
        int currency = UserData.currency.curResourceCount, cost = int.Parse(emblem.upgradeCostText.text);
        Click(emblem.upgradeButton.gameObject);
        Engine.RunSeconds(4);
        Assert.Equal(currency - cost, UserData.currency.curResourceCount);
        // The upgraded item is at the end of OffensiveItems, with the same id and upgradeCount 1.
        // The next try's chance then reads "0%" from the second rate.
        UserData.ItemData upgraded = UserData.OffensiveItems.Last();
        Assert.Equal(item, upgraded.itemID);
        Assert.Equal(1, upgraded.upgradeCount);
        Assert.Equal("0%", emblem.upgradeChanceText.text);
        currency = UserData.currency.curResourceCount;
        cost = int.Parse(emblem.upgradeCostText.text);
        // The failed try still charges its price, keeps upgradeCount at 1 and adds one fail stack,
        // and the chance shown rises to "1%".
        Click(emblem.upgradeButton.gameObject);
        Engine.RunSeconds(6);
        Assert.Equal(currency - cost, UserData.currency.curResourceCount);
        Assert.Equal(1, UserData.OffensiveItems.Last().upgradeCount);
        Assert.Equal(1, UserData.itemFailStacks);
        Assert.Equal("1%", emblem.upgradeChanceText.text);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job22_an_ability_is_chosen_for_battle_and_its_charges_bought_for_credits_or_cores()
    {
        NewPlayer();
        CombatPrepWindow prep = OverworldBattle.prep;
        GeneralData general = GeneralDictionary.genDictAcc.get_general_data("General_USA");
        prep.gameObject.SetActive(true);
        // The prep window is activated first so its ability slots and child windows can be
        // clicked.
        prep.initialize_ability_display(general);   // the prep window's ability slots, as the battle choice shows them
        AbilityEquipButton slot = prep.abilityEquipButtons[0];
        var window = prep.GetComponentInChildren<AbilityEquipWindow>(true);
        Click(slot.gameObject);
        Engine.RunFrames(10);
        Assert.True(window.gameObject.activeSelf);
        Assert.Equal(general.abilityList[0].abilityName + ":", window.abilityNameDisplay.text);
        // Choosing the ability at index 2 shows its 2 charges. Confirming stores index 2 as the
        // general's first equipped ability and puts that ability's icon in the slot.
        Click(window.abilityButtonCollection[2].gameObject);
        Assert.Equal("2", window.chargeDisplay.text);
        Click(window.confirmButton.gameObject);
        Engine.RunFrames(10);
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(2, UserData.generals[0].equippedAbilityRef[0]);
        Assert.Equal(((AimActivationAbility)general.abilityList[2]).abilityIcon, slot.abilityImage.sprite);

        // charges of it: 20 credits or 2 cores each (its cooldown); none for Artillery Strike, which has no use limit
        int credits = UserData.currency.curResourceCount, cores = UserData.cores.curResourceCount;
        // Ability 0 shows -1 charges, meaning no use limit. Even at half the slider it costs 0,
        // and buying changes neither credits nor the limit.
        var buy = open_buy_window(prep, 0);
        Assert.Equal("-1", window.chargeDisplay.text);
        Assert.Equal("0", buy.numberText.text);
        buy.abilityBuySlider.set_value(0.5f);
        Assert.Equal("0", buy.currencyCostText.text);
        Click(buy.transform, "BuyWithCurrency");
        Assert.Equal(credits, UserData.currency.curResourceCount);
        Assert.Equal(-1, general.abilityList[0].abilityUseLimit);
        Click(window.transform, "CloseButton");
        Engine.RunFrames(10);
        // Two buys of ability 2: slider 0.3 paid in credits, then 0.5 paid in cores. From 2
        // charges, 3 × 20 = 60 credits and 5 × 2 = 10 cores bring the limit to 10.
        for (int i = 0; i < 2; i++)
        {
            // The buy window found by the helper is the same object each time, so the earlier buy
            // variable is reused.
            open_buy_window(prep, 2);
            Assert.Equal("1", buy.numberText.text);
            buy.abilityBuySlider.set_value(i == 0 ? 0.3f : 0.5f);
            Click(buy.transform, i == 0 ? "BuyWithCurrency" : "BuyWithCores");
            Assert.False(buy.gameObject.activeSelf);
            Click(window.transform, "CloseButton");
            Engine.RunFrames(10);
        }
        Assert.Equal(credits - 60, UserData.currency.curResourceCount);
        Assert.Equal(cores - 10, UserData.cores.curResourceCount);
        Assert.Equal(10, general.abilityList[2].abilityUseLimit);
        prep.update_ability_display();
        Assert.Equal("10", slot.abilityStackCount.text);

        // With 50 credits, the 3 charges costing 60 are refused, so the credits and the limit stay
        // as they were.
        UserData.currency.curResourceCount = 50;   // too little for three
        open_buy_window(prep, 2);
        buy.abilityBuySlider.set_value(0.3f);
        Assert.Equal("60", buy.currencyCostText.text);
        Click(buy.transform, "BuyWithCurrency");
        Assert.Equal(50, UserData.currency.curResourceCount);
        Assert.Equal(10, general.abilityList[2].abilityUseLimit);

        // Initialised with index 3, the ability popup shows that ability's name.
        var info = prep.GetComponentInChildren<AbilityGetPopup>(true);
        info.initialize(3);
        Assert.Equal(general.abilityList[3].abilityName, info.abilityName.text);
        Assert.Empty(Engine.scriptExceptions);
    }

    // The prep window's first ability slot opened, the ability at this place of its list chosen, and its buy window opened
    static AbilityBuyWindow open_buy_window(CombatPrepWindow prep, int ability)
    {
        // Windows are searched including inactive ones, since they are hidden until their slot or
        // button is clicked.
        var window = prep.GetComponentInChildren<AbilityEquipWindow>(true);
        Click(prep.abilityEquipButtons[0].gameObject);
        Engine.RunFrames(10);
        Click(window.abilityButtonCollection[ability].gameObject);
        Click(window.transform, "BuyButton");
        return prep.GetComponentInChildren<AbilityBuyWindow>(true);
    }

    // The charges are the general's, kept with the save: the game started again (its content made anew) has them
    [Fact]
    public void Job22_bought_charges_are_kept_with_the_save_and_offered_by_the_battle_after_a_restart()
    {
        using (var game = new GameSession())
        {
            // Plays a named game, chooses the battle on this tile and confirms its first map,
            // which opens the prep window.
            OverworldTests.play(game, "Buyer");
            OverworldTests.tap_tile("Tile_zone1_city_1");
            OverworldTests.press(OverworldBattle.briefing.mapConfirmButtons[0]);
            CombatPrepWindow prep = OverworldBattle.prep;
            AbilityEquipButton slot = prep.abilityEquipButtons[0];
            var window = prep.GetComponentInChildren<AbilityEquipWindow>(true);
            Click(slot.gameObject);
            Engine.RunFrames(10);
            Click(window.abilityButtonCollection[2].gameObject);
            Click(window.confirmButton.gameObject);
            Engine.RunFrames(10);
            // The same two buys: 3 charges for credits and 5 for cores take the limit from 2 to
            // 10.
            foreach (string paid in new[] { "BuyWithCurrency", "BuyWithCores" })
            {
                var buy = open_buy_window(prep, 2);
                buy.abilityBuySlider.set_value(paid == "BuyWithCurrency" ? 0.3f : 0.5f);
                Click(buy.transform, paid);
                Click(window.transform, "CloseButton");
                Engine.RunFrames(10);
            }
            Assert.True(GameSession.tasks_done("SAVE_DATA"));

            // Loading "{}" and resetting the overworld wipe the in-memory state. Game.setup and
            // start rebuild the content, so a limit of 10 after start must have come back through
            // the save.
            UserData.load_save_file_JSON("{}");
            OverworldTests.reset();
            Game.setup();
            Assert.True(game.start());
            Assert.Equal(10, GeneralDictionary.genDictAcc.get_general_data("General_USA").abilityList[2].abilityUseLimit);
            // Once the tile controller is enabled the battle is chosen. The player's first ability
            // is the equipped MOLOTOV, with its use counter at the 10 that were bought.
            Assert.True(GameSession.run_until(() => OverworldMap.tileController.enabled));
            BattleUITests.choose_battle("Tile_zone1_city_1", 0);
            var general = (BaseGeneral)CombatInitializer.combatScript.p1General;
            Assert.Equal("MOLOTOV", general.get_general_ability(0).abilityID);
            Assert.Equal(10, general.get_general_ability(0).AbilityUseCtr);
            Assert.Empty(Engine.scriptExceptions);
        }
    }

    [Fact]
    public void Job23_collection_pages_flip_a_new_tank_is_revealed_and_reserves_grow_by_five_for_cores_up_to_the_cap()
    {
        UIScreenSwapper swapper = NewPlayer();
        // Seventeen reserves fill page 1 with 15 cards and leave 2 for page 2.
        for (int i = 0; i < 17; i++) UserData.tankList.Add(UserData.create_new_tank(i % 2 == 0 ? "BT_7" : "Wespe", 1));
        UserData.cores.curResourceCount = 50;
        Transform collection = Open(swapper, () => Click(Navigation.menu.collectionButton), "CollectionScreen");
        var pages = collection.GetComponentInChildren<TankPageDisplay>();
        Assert.Equal(15, pages.gridRef.transform.childCount);
        Assert.Equal("Page 1/2", pages.pageNumber.text);
        Assert.False(pages.leftFlipButton.activeSelf);
        Click(pages.rightFlipButton);
        Engine.RunFrames(5);
        Assert.Equal(2, pages.gridRef.transform.childCount);
        Assert.Equal("Page 2/2", pages.pageNumber.text);
        Assert.False(pages.rightFlipButton.activeSelf);
        // Flipping back and then on again after only two frames checks that page 2 still ends with
        // its 2 cards while page 1 was being filled. A full flip back then shows all 15.
        Click(pages.leftFlipButton);        // back, and on again before page 1's cards are all made
        Engine.RunFrames(2);
        Click(pages.rightFlipButton);
        Engine.RunFrames(20);
        Assert.Equal(2, pages.gridRef.transform.childCount);
        Click(pages.leftFlipButton);
        Engine.RunFrames(20);
        Assert.Equal(15, pages.gridRef.transform.childCount);

        UserData.add_tank_to_collection(UserData.create_new_tank("Tiger_I", 1), false, true, false);
        Engine.RunFrames(10);
        var reveal = OverworldScene.mainCanvas.GetComponentInChildren<NewCardObtainedScreen>();
        Assert.True(reveal.windowActivator.activeSelf);
        Assert.Equal("Tiger I", reveal.unitName.text);
        Assert.Equal("Reporting for duty, Commander!", reveal.unitDialogue.text);
        Click(reveal.scaleModifier.gameObject);
        Assert.False(reveal.windowActivator.activeSelf);

        PopupWindowSingle popup = PopupManager.CurrentInstance.windowDisplaySingle;
        // Two expansions confirmed with 50 cores raise the limit to 25 and spend every core. The
        // 18 counts the 17 reserves plus the Tiger I.
        for (int i = 0; i < 2; i++)
        {
            Click(collection, "ExpandButton");
            Click(popup.transform, "ConfirmButton");
        }
        Assert.Equal(25, UserData.maxCardLimit);
        Assert.Equal(0, UserData.cores.curResourceCount);
        Assert.Equal("Reserves: 18/25", pages.tankReservesCount.text);
        // A third expansion asks 25 cores with none left, so confirming changes nothing.
        Click(collection, "ExpandButton");
        Assert.Contains("costs <color=red>25 Cores", popup.msgDisplay.text);
        Click(popup.transform, "ConfirmButton");
        Assert.Equal(25, UserData.maxCardLimit);

        // At the 150 cap the popup says so and confirming leaves the limit as it is. Reopening the
        // collection then hides ExpandButton.
        UserData.maxCardLimit = 150;
        UserData.cores.curResourceCount = 100;
        Click(collection, "ExpandButton");
        Assert.Equal("Maximum Reserve slots are 150.", popup.msgDisplay.text);
        Click(popup.transform, "ConfirmButton");
        Assert.Equal(150, UserData.maxCardLimit);
        collection = Open(swapper, () => swapper.initialize_collection_scene_swap(), "CollectionScreen");
        Assert.False(collection.Find("ExpandButton").gameObject.activeSelf);
        Assert.Empty(Engine.scriptExceptions);
    }

    [Fact]
    public void Job24_a_trade_exchanges_the_amounts_shown_is_saved_and_refused_when_short()
    {
        using (GameSession game = Session())
        {
            UserData.cores.curResourceCount = 50;
            // The shop opens with Navigation.shopWindow, the trade list, active.
            Transform shop = Open(OverworldScene.swapper, () => Click(Navigation.menu.shopButton), "ShopScreen");
            Transform trades = shop.Find(Navigation.shopWindow);
            Assert.True(trades.gameObject.activeSelf);
            int oil = UserData.oil.curResourceCount;
            // Trade0 shows 500 oil for 10 cores. Confirming leaves 40 of the 50 cores and adds 500
            // oil, and the reload shows both changes were saved.
            Click(trades, "Trade0");
            PopupWindow popup = PopupManager.CurrentInstance.windowDisplay;
            var warning = popup.contentHolder.GetComponentInChildren<ResourceTradeWarning>();
            Assert.Equal("500", warning.res1.resourceDisplay.text);
            Assert.Equal("10", warning.res2.resourceDisplay.text);
            Click(popup.transform, "ConfirmButton");
            Assert.Equal(oil + 500, UserData.oil.curResourceCount);
            Assert.Equal(40, UserData.cores.curResourceCount);
            LoadSaved(game);
            Assert.Equal(40, UserData.cores.curResourceCount);
            Assert.Equal(oil + 500, UserData.oil.curResourceCount);

            // With 15 cores, Trade2 is refused through the single-message popup. The trade popup
            // stays hidden and neither cores nor credits change.
            UserData.cores.curResourceCount = 15;
            int credits = UserData.currency.curResourceCount;
            Click(trades, "Trade2");
            Assert.Equal("You don't have enough SUPPLY to make that purchase", PopupManager.CurrentInstance.windowDisplaySingle.msgDisplay.text);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(15, UserData.cores.curResourceCount);
            Assert.Equal(credits, UserData.currency.curResourceCount);
            Assert.Empty(Engine.scriptExceptions);
        }
    }
}
