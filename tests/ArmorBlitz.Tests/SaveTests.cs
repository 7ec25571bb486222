/*
 * Drives the game through a GameSession to check the rules a saved player rests on. Each test
 * first makes a named, saved player through the name creation window, then changes UserData and
 * checks resource counts, the tank collection and mailbox, the repair state shown on deck cards,
 * or a refused login. xUnit makes a new instance, and so a new GameSession, for each fact, and
 * calls Dispose after it. fill_every_saved_field is public and static so that other tests can use
 * it, and it needs a player to exist already, since it edits generals[0] and the scouting slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The rules the save rests on: resources stop at their caps, a full collection sends new tanks to the mailbox,
// a destroyed tank is repaired once its repair time has passed; and the login's time check.
public class SaveTests : IDisposable
{
    readonly GameSession game = new GameSession();
    public void Dispose() { game.Dispose(); }

    // A new player as the game makes one (TempUserDataGenerator with the starting data), named and saved
    void new_player()
    {
        // start must succeed before the overworld's name creation window can be looked up.
        Assert.True(game.start());
        var window = OverworldScene.nameCreationWindow.GetComponent<UserNameCreationWindow>();
        window.inputField.text = "Tester";
        // The SAVE_DATA wait below makes sure the new player's save is done before any test edits
        // UserData.
        window.confirm_character_creation();
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
    }

    /// <summary>
    /// The time of day is always 07:08:09, so the saved timestamps built from a date are fixed
    /// values.
    /// </summary>
    static CustomTimer.CustomTimeStruct time(int year, int month, int day) { return CustomTimer.convert_to_my_structure(new DateTime(year, month, day, 7, 8, 9)); }

    // Sets every field the save holds (tanks with items and repair times, decks, resources, items, mail,
    // scouting, progress, factory, tile resources, history, statistics)
    public static void fill_every_saved_field()
    {
        UserData.lastLoginTime = "2024-05-06";
        UserData.maxCardLimit = 30;
        UserData.tankCostLimit = 25;
        UserData.itemFailStacks = 2;
        UserData.TankSaveData tank = UserData.create_new_tank("KV_1", 7);
        tank.experience = 120;
        // The repair time is years ahead, so this tank stays destroyed whenever the save is read
        // back.
        tank.tankDestroyed = true;
        tank.repairFinishedTime = time(2030, 5, 6);
        tank.items[0] = UserData.create_new_item("Gun_T2");
        tank.items[2] = UserData.create_new_item("Engine_T1");
        UserData.add_tank_to_collection(tank);
        // The deck entry is read, changed and stored back at the next write, so the change reaches
        // the list whether TankSaveData is a value or a reference type.
        UserData.TankSaveData deckTank = UserData.generals[0].equippedSaveData[1];
        deckTank.experience = 30;
        deckTank.items[1] = UserData.create_new_item("Armor_T1");
        UserData.generals[0].equippedSaveData[1] = deckTank;
        // A second general makes deck index 1 exist, which is the deck that mainDeckNum points to
        // below.
        UserData.generals.Add(new UserData.GeneralData { generalID = "General_UK", level = 4, experience = 77, equippedAbilityRef = new[] { 1, -1 },
            equippedSaveData = new List<UserData.TankSaveData> { UserData.create_new_tank("Churchill_VII", 4) } });
        UserData.mainDeckNum = 1;
        UserData.add_resource(UserData.ResourceType.OIL, 120);
        // A negative amount spends metal; the resource test shows that spending is counted in
        // totalMetalUsed.
        UserData.add_resource(UserData.ResourceType.METAL, -80);
        UserData.add_resource(UserData.ResourceType.CURRENCY, 345);
        UserData.add_resource(UserData.ResourceType.SUPPLY, 7);
        UserData.add_resource(UserData.ResourceType.BLUEPRINT, 3);
        UserData.add_item(UserData.create_new_item("Gun_T1"));
        UserData.add_item(UserData.create_new_item("Armor_T2"));
        UserData.add_item(UserData.create_new_item("Engine_T2"));
        // This mail has an expiry date and a metal item, so every mail field holds a value that is
        // not the default.
        MailBox.receive_mail(new MailBoxData { msgTitle = "Calendar", msgContent = "Day 3", expDate = new DateTime(2031, 1, 2, 3, 4, 5), itemContent = "METAL", itemQuantity = "150", itemType = 3 }, false);
        UserData.tileClearList.Add(new UserData.MapSaveProgress { mapID = "1_City_1", clearProgress = 2 });
        UserData.factorySlots.Add(new UserData.FactoryConstState { slotState = ConstructionSlot.SlotState.CONSTRUCTING, constType = ConstructionWindow.ConstructionType.ADVANCED,
            startTime = time(2029, 1, 1), endTime = time(2029, 1, 2), adAvailableTime = time(2029, 1, 3), droppedTank = "T34_85" });
        UserData.tileResources.Add(new UserData.TileResourceGain { tileName = "OilWell_1", startTime = time(2028, 2, 1), endTime = time(2028, 2, 2) });
        UserData.scoutingList[0].state = 1;
        UserData.TankSaveData scout = UserData.create_new_tank("M24_Chaffee", 5);
        scout.items[1] = UserData.create_new_item("Armor_T2");
        // Slot 1 gets a scout in state 3, the state a deployed scout has in ScoutingTests, with
        // its tank and both of its times.
        UserData.scoutingList[1] = new UserData.ScoutSaveData { state = 3, tankData = scout, dateDeployed = time(2027, 3, 4), dateReturn = time(2027, 3, 5) };
        UserData.CheckTankObtained("KV_1", true);
        UserData.totalBattleVictory = 12;
        UserData.totalBossDefeated = 1;
        UserData.totalDaysPlayedCount = 3;
    }

    [Fact]
    public void Resources_stop_at_their_caps_and_the_overflow_is_returned()
    {
        new_player();
        Assert.Equal(500, UserData.oil.curResourceCount);
        // A new player has 500 oil: 500 + 800 = 1300 and the cap is 1000, so 300 is returned and
        // the count stops at 1000.
        Assert.Equal(300, UserData.add_resource(UserData.ResourceType.OIL, 800));
        Assert.Equal(1000, UserData.oil.curResourceCount);
        // Only the 500 that was stored counts as collected, not the 300 that did not fit.
        Assert.Equal(500, UserData.totalOilCollected);
        Assert.Equal(0, UserData.add_resource(UserData.ResourceType.CURRENCY, 50000));
        // Currency starts at 1000, and the full 50000 fits, so nothing is returned and the count
        // reaches 51000.
        Assert.Equal(51000, UserData.currency.curResourceCount);
        UserData.add_resource(UserData.ResourceType.METAL, -200);
        Assert.Equal(300, UserData.metal.curResourceCount);
        // Metal goes from 500 to 300, and the used total keeps the sign of the spend.
        Assert.Equal(-200, UserData.totalMetalUsed);
    }

    [Fact]
    public void The_collection_stops_at_50_cards_and_a_new_tank_goes_to_the_mailbox_and_is_saved()
    {
        new_player();
        while (UserData.tankList.Count < 50) UserData.add_tanks("M5_Stuart");
        // A 51st tank does not join the collection and is sent as mail instead.
        UserData.add_tank_to_collection(UserData.create_new_tank("Tiger_I", 1), false, false, true);
        Assert.Equal(50, UserData.tankList.Count);
        MailBoxData mail = UserData.mailBoxData.Last();
        Assert.Equal("Tank Collection Overflow", mail.msgTitle);
        Assert.Equal("Tiger_I", mail.itemContent);
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        // The save stored on the server holds the mailed tank, read back with the player's email
        // and name.
        Assert.Contains("Tiger_I", game.server.Service.GetPlayerSaveData(UserData.userEmail, "Tester", "", "", ""));
    }

    [Fact]
    public void A_destroyed_tank_is_repaired_once_its_repair_time_has_passed()
    {
        new_player();
        var deck = UserData.generals[0].equippedSaveData;
        for (int i = 0; i < 2; i++)
        {
            UserData.TankSaveData tank = deck[i];
            tank.tankDestroyed = true;
            // Tank 0's repair ended a second ago and tank 1's ends in an hour.
            tank.repairFinishedTime = CustomTimer.convert_to_my_structure(DateTime.UtcNow.AddSeconds(i == 0 ? -1 : 3600));
            deck[i] = tank;
        }
        AmazonCognitoServices.SavePlayerData(true);
        Assert.True(GameSession.tasks_done("SAVE_DATA"));
        // The loaded data is replaced by an empty JSON object and the session is started again, so
        // the deck checked below is the one start reads back from the save.
        UserData.load_save_file_JSON("{}");
        Assert.True(game.start());

        // Two card displays are built by hand, one for each of the first two cards of deck 0, with
        // the child objects that the display writes to.
        var cards = Enumerable.Range(0, 2).Select(i =>
        {
            var card = new GameObject("Card" + i).AddComponent<SmallCardDisplay>();
            card.deckCtr = 0;
            card.cardCtr = i;
            card.destroyedCard = new GameObject("Destroyed");
            card.timeSpanDisplay = new GameObject("RepairTime").AddComponent<TimeSpanDisplay>();
            card.timeSpanDisplay.timeDisplay = card.timeSpanDisplay.gameObject.AddComponent<TextMeshProUGUI>();
            return card;
        }).ToList();
        // Within two frames the overdue tank is repaired and its destroyed marker is hidden, while
        // the other tank stays destroyed.
        Engine.RunFrames(2);
        Assert.False(UserData.generals[0].equippedSaveData[0].tankDestroyed);
        Assert.False(cards[0].destroyedCard.activeSelf);
        Assert.True(UserData.generals[0].equippedSaveData[1].tankDestroyed);
        Assert.True(cards[1].destroyedCard.activeSelf);
        // An hour less the few seconds the test has spent shows as 00:59 and some seconds.
        Assert.StartsWith("00:59:", cards[1].timeSpanDisplay.timeDisplay.text);
    }

    [Fact]
    public void A_device_clock_off_by_an_hour_is_refused_at_login()
    {
        // The server's clock runs an hour ahead of the device's UtcNow.
        game.server.Service.Now = () => DateTime.UtcNow.AddHours(1);
        UnityEngine.Analytics.Analytics.sentEvents.Clear();
        Engine.LoadScene(Game.firstScene);
        // After the error appears, 30 more frames let anything that would follow the refusal run
        // before the checks.
        Assert.True(GameSession.run_until(() => ErrorCodeReceiver.errorCodeMsg != null));
        Engine.RunFrames(30);
        Assert.Equal("9: Device time and server time mismatch!", ErrorCodeReceiver.errorCodeMsg);
        Assert.False(WCFServerConnection.loggedIn);
        Assert.False(OverworldScene.overworld.activeSelf || OverworldScene.mainCanvas.activeSelf);
        // The event list was cleared before loading the scene, so only this login's events are
        // searched for the Time mismatch exception.
        Assert.Contains(UnityEngine.Analytics.Analytics.sentEvents, e => e.Key == "exception" && (string)e.Value["description"] == "Time mismatch");
    }
}
