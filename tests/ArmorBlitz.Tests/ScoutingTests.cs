/*
 * Goes through the scouting and research lab screens with clicks, as a player would, and checks
 * both the screen text and UserData against the session's server. Time is simulated with Pass,
 * which moves a scout's saved times into the past, because the screens read UtcNow. The asserts
 * show state 3 while a scout is out, 4 after it is retrieved, 5 when it is back with rewards
 * waiting, 1 once the rewards are taken, and 6 for a fallen scout. Session, Open, Click, NewPlayer
 * and LoadSaved come from ArmyTests through the static using, and journalEntries is the extension
 * defined at the end.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static ArmyTests;

// Issue 8's scouting and research lab jobs (25, 26), from their screens as the navigator opens them, against the
// stand-in server; and the scouting journal's replay from the saved deploy time.
public class ScoutingTests
{
    /// <summary>
    /// Every fact starts a new game before its own setup, since xUnit makes one instance for each
    /// fact.
    /// </summary>
    public ScoutingTests() { GameSession.new_game(); }

    /// <summary>
    /// Returns the handler of child i under the screen's Slots object.
    /// </summary>
    static ScoutingUnitHandler Slot(Transform screen, int i) { return screen.Find("Slots").GetChild(i).GetComponent<ScoutingUnitHandler>(); }

    // Time passes for the scout: its saved times move back (UtcNow is the clock the scouting reads)
    static void Pass(int minutes)
    {
        // Moving dateDeployed back by the given minutes has the same effect as letting those
        // minutes pass on the clock.
        UserData.scoutingList[0].dateDeployed = CustomTimer.convert_to_my_structure(CustomTimer.convert_to_system_struct(UserData.scoutingList[0].dateDeployed).AddMinutes(-minutes));
        // Once the scout is on its way back (state 4 or more), the return time is moved too, so
        // the trip home also moves forward.
        if (UserData.scoutingList[0].state >= 4)
            UserData.scoutingList[0].dateReturn = CustomTimer.convert_to_my_structure(CustomTimer.convert_to_system_struct(UserData.scoutingList[0].dateReturn).AddMinutes(-minutes));
    }

    [Fact]
    public void Job25_a_scout_leaves_the_army_writes_its_journal_as_time_passes_returns_and_brings_its_rewards()
    {
        using (GameSession game = Session())
        {
            // With a single tank, it is card 0 in the selection list, and the collection is empty
            // once it leaves.
            UserData.tankList.Add(UserData.create_new_tank("Tiger_I", 50));
            UIScreenSwapper swapper = OverworldScene.swapper;
            Transform screen = Open(swapper, () => Click(Navigation.menu.scoutButton), "ScoutingScreen");
            Assert.Equal(GameData.MAX_SCOUTING_SLOT, screen.Find("Slots").childCount);
            ScoutingUnitHandler slot = Slot(screen, 0);
            Assert.Equal("Select a Unit for Scouting", slot.selectTankText.text);
            // A new player can use only slot 0.
            Assert.Equal("Scouting Slot Locked", Slot(screen, 1).selectTankText.text);

            Click(slot.emptyPortraitSelection.gameObject);
            Engine.RunFrames(5);
            Click(screen.Find("TankSelection/UnitList/Cards").GetChild(0).gameObject);
            Assert.Equal("Tiger I - Tiger I", slot.tanksName.text);
            Click(slot.deployButton.gameObject);
            Engine.RunFrames(10);
            Click(slot.deployWindow.transform, "ConfirmButton");
            Engine.RunFrames(10);
            // Deploying takes the tank out of tankList and puts slot 0 in state 3, with its button
            // now reading Retrieve.
            Assert.Empty(UserData.tankList);
            Assert.Equal(3, UserData.scoutingList[0].state);
            Assert.Equal("Retrieve", slot.deployButton.GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.False(screen.Find("TankSelection").gameObject.activeSelf);

            Click(slot.gameObject);
            var journal = screen.GetComponentInChildren<ScoutingJournal>();
            Assert.Equal("Tiger I's Journal", journal.nameText.text);
            Assert.Single(journal.journalEntries());
            Assert.EndsWith("I'm leaving base now. Wish me luck on the journey!", journal.journalEntries()[0]);
            for (int minute = 1; minute <= 60; minute++)    // an event a minute; the journal shows the last 20
            {
                Pass(1);
                Engine.RunFrame();
            }
            Engine.RunFrame();
            // After the send-off and 60 minutes of events, both the handler's list and the journal
            // are cut down to 20.
            Assert.Equal(20, slot.displayList.Count);
            Assert.Equal(20, journal.journalEntries().Length);
            // The newest entry is the last one and is stamped 00:01:00 after 60 minutes; in the
            // next test minute 16 shows as 00:00:16.
            Assert.StartsWith("<color=#FBB03B>00:01:00</color> - ", journal.journalEntries()[19]);

            Click(slot.deployButton.gameObject);
            Engine.RunFrames(10);
            Click(slot.retrieveWindow.transform, "ConfirmButton");
            Assert.Equal(4, UserData.scoutingList[0].state);
            // 60 minutes out / 5 = 12 minutes = 720 seconds, and the lower bound of 700 allows for
            // the seconds the test itself has spent.
            TimeSpan back = CustomTimer.convert_to_system_struct(UserData.scoutingList[0].dateReturn) - DateTime.UtcNow;
            Assert.InRange(back.TotalSeconds, 700, 720);    // a fifth of the hour out
            // Reloading from the server's save keeps the returning state and the tank.
            LoadSaved(game);
            Assert.Equal(4, UserData.scoutingList[0].state);
            Assert.Equal("Tiger_I", UserData.scoutingList[0].tankData.tankID);

            // 13 minutes is more than the 12-minute trip home, so opening the screen again finds
            // the scout back, in state 5.
            Pass(13);
            screen = Open(swapper, () => swapper.initialize_scouting_scene_swap(), "ScoutingScreen");
            slot = Slot(screen, 0);
            Assert.Equal(5, UserData.scoutingList[0].state);
            Assert.Equal("Get", slot.deployButton.GetComponentInChildren<TextMeshProUGUI>().text);
            int oil = UserData.oil.curResourceCount, metal = UserData.metal.curResourceCount, credits = UserData.currency.curResourceCount;
            int[] found = { slot.totalOilFound, slot.totalMetalFound, slot.totalCurrencyFound };
            Assert.True(found.Sum() > 0);   // 73 minutes of events replayed from the deploy time
            Click(slot.deployButton.gameObject);
            Assert.Equal(new[] { "Tiger_I" }, UserData.tankList.Select(t => t.tankID));
            // Get adds each found amount to the matching resource, returns the tank to tankList
            // and puts the slot back in state 1.
            Assert.Equal(new[] { oil + found[0], metal + found[1], credits + found[2] }, new[] { UserData.oil.curResourceCount, UserData.metal.curResourceCount, UserData.currency.curResourceCount });
            Assert.Equal(1, UserData.scoutingList[0].state);
            var rewards = screen.GetComponentInChildren<ScoutingGetRewards>();
            Engine.RunSeconds(6);   // the numbers count up a step a frame, at most 100 steps
            // Once the count-up ends, the currency number shows the full amount found.
            Assert.Equal(found[2].ToString(), rewards.currencyNum.text);
            rewards.close_rewards();
            Engine.RunSeconds(2);
            Assert.False(rewards.blackBG.gameObject.activeSelf);
            LoadSaved(game);
            Assert.Equal(1, UserData.scoutingList[0].state);
            Assert.Single(UserData.tankList);

            // out again from this slot for four minutes, back at once and rewarded; out once more, it writes from its first minute
            void deploy()
            {
                Click(slot.emptyPortraitSelection.gameObject);
                Engine.RunFrames(5);
                Click(screen.Find("TankSelection/UnitList/Cards").GetChild(0).gameObject);
                Click(slot.deployButton.gameObject);
                Engine.RunFrames(10);
                Click(slot.deployWindow.transform, "ConfirmButton");
                Engine.RunFrames(10);
            }
            // The second trip has the same tank, which is again card 0 because it is the only one.
            deploy();
            Pass(4);
            Engine.RunFrame();
            Click(slot.deployButton.gameObject);
            Engine.RunFrames(10);
            Click(slot.retrieveWindow.transform, "ConfirmButton");
            Engine.RunFrames(2);
            // After the short trip home the same button now reads Get, and the reward screen is
            // closed before the next deploy.
            Click(slot.deployButton.gameObject);    // Get
            rewards.close_rewards();
            Engine.RunSeconds(2);
            deploy();
            Pass(1);
            Engine.RunFrame();
            Assert.Equal(2, slot.displayList.Count);   // set off, then its first minute
            // No script threw an exception at any step above.
            Assert.Empty(Engine.scriptExceptions);
        }
    }

    [Fact]
    public void A_saved_scout_is_replayed_from_its_deploy_time_and_the_journal_keeps_its_last_20_entries()
    {
        UIScreenSwapper swapper = NewPlayer();
        // Slot 0 was deployed 45 minutes ago.
        UserData.scoutingList[0] = new UserData.ScoutSaveData { state = 3, tankData = UserData.create_new_tank("Tiger_I", 50),
            dateDeployed = CustomTimer.convert_to_my_structure(DateTime.UtcNow.AddMinutes(-45)) };
        // and back from 24 minutes out: its deploy time gives items at minutes 16 and 18, which fill an artillery's two places, and 22
        UserData.scoutingList[1] = new UserData.ScoutSaveData { state = 5, tankData = UserData.create_new_tank("Wespe", 1),
            dateDeployed = CustomTimer.convert_to_my_structure(new DateTime(2024, 1, 1, 0, 2, 49)), dateReturn = CustomTimer.convert_to_my_structure(new DateTime(2024, 1, 1, 0, 26, 49)) };
        ScoutingUnitHandler[] slots = new ScoutingUnitHandler[2];
        for (int i = 0; i < 2; i++)
        {
            // Each opening builds new handlers that replay the saved trip from dateDeployed, so
            // the two handlers for slot 0 can be compared.
            Transform screen = Open(swapper, () => swapper.initialize_scouting_scene_swap(), "ScoutingScreen");
            slots[i] = Slot(screen, 0);
        }
        // 45 minutes give more than 20 entries, so the list is cut to 20.
        Assert.Equal(45, slots[1].minutesSinceDeploy);
        Assert.Equal(20, slots[1].displayList.Count);
        // Totals, damage and journal text are the same for both openings, so the replay depends
        // only on the saved deploy time and not on when the screen is opened.
        Assert.Equal(new[] { slots[0].totalOilFound, slots[0].totalMetalFound, slots[0].totalCurrencyFound, slots[0].totalDamageTaken },
            new[] { slots[1].totalOilFound, slots[1].totalMetalFound, slots[1].totalCurrencyFound, slots[1].totalDamageTaken });
        Assert.Equal(slots[0].displayList.Select(e => e.content.text), slots[1].displayList.Select(e => e.content.text));

        // Slot 1, the returned Wespe, taken from the screen that is showing now.
        ScoutingUnitHandler back = Slot(swapper.curScreen.transform, 1);
        Click(back.gameObject);
        string[] items = back.scoutingSystemRef.scoutingJournal.journalEntries().Where(e => e.Contains("spare parts")).ToArray();
        // Substring(15, 8) skips the 15 characters of the opening color tag and reads the
        // 8-character time stamp.
        Assert.Equal(new[] { "00:00:16", "00:00:18", "00:00:22" }, items.Select(e => e.Substring(15, 8)));
        // The third find, at minute 22, adds no item, and its entry ends with the full-bag line.
        Assert.Equal(new[] { true, true, false }, items.Select(e => e.EndsWith("+1 item</color>")));
        Assert.EndsWith("no more room in my bag.", items[2]);
    }

    // A scout out for days falls; its revival costs 100 credits an hour of its trip, or a core per 10 credits, and it
    // comes back in a fifth of that trip
    [Fact]
    public void A_fallen_scout_is_revived_for_credits_or_cores_and_refused_when_short()
    {
        UIScreenSwapper swapper = NewPlayer();
        // After seven days out the scout is past the time it can survive, so opening the screen
        // marks it fallen, in state 6.
        UserData.scoutingList[0] = new UserData.ScoutSaveData { state = 3, tankData = UserData.create_new_tank("Tiger_I", 1),
            dateDeployed = CustomTimer.convert_to_my_structure(DateTime.UtcNow.AddDays(-7)) };
        ScoutingUnitHandler slot = Slot(Open(swapper, () => swapper.initialize_scouting_scene_swap(), "ScoutingScreen"), 0);
        Assert.Equal(6, UserData.scoutingList[0].state);
        // For a fallen scout the slot's button opens the revive window and its cost.
        Click(slot.deployButton.gameObject);
        int cost = int.Parse(slot.reviveCostText.text);
        // 100 credits an hour is minutesToDeath * 100 / 60, so 600 minutes cost 1000; the range
        // allows one less for rounding.
        Assert.InRange(cost, slot.minutesToDeath * 100 / 60 - 1, slot.minutesToDeath * 100 / 60);
        // One core short of cost / 10 is refused, and the state stays at 6.
        UserData.cores.curResourceCount = cost / 10 - 1;
        Click(slot.reviveWindow.transform, "ReviveWithCoresButton");
        Assert.Equal(6, UserData.scoutingList[0].state);
        UserData.cores.curResourceCount = cost / 10;
        Click(slot.reviveWindow.transform, "ReviveWithCoresButton");
        // With exactly cost / 10 cores, all of them are spent and the scout turns back, in state
        // 4.
        Assert.Equal(0, UserData.cores.curResourceCount);
        Assert.Equal(4, UserData.scoutingList[0].state);
        TimeSpan back = CustomTimer.convert_to_system_struct(UserData.scoutingList[0].dateReturn) - DateTime.UtcNow;
        // For example, 600 minutes to death give a return in 120 minutes; the range allows one
        // minute for rounding.
        Assert.InRange(back.TotalMinutes, slot.minutesToDeath / 5 - 1, slot.minutesToDeath / 5);
    }

    [Fact]
    public void Job26_the_research_lab_lists_the_servers_tanks_and_buys_one_for_blueprints()
    {
        using (GameSession game = Session())
        {
            // The label is checked against this starting amount of 100, and after the buy against
            // 100 minus the cost.
            UserData.blueprint.curResourceCount = 100;
            Transform screen = Open(OverworldScene.swapper, () => Click(Navigation.menu.transform.Find("ResearchButton").gameObject), "ResearchScreen");
            var lab = screen.GetComponent<ResearchLabInitializer>();
            // The slots fill from the server's answer, so the test waits for the third slot's name
            // to be set.
            Assert.True(GameSession.run_until(() => lab.slotNames[2].text != "", 5));
            Assert.Equal("100", lab.blueprintCount.text);
            string name = lab.slotNames[0].text;
            int cost = int.Parse(lab.slotCosts[0].text);
            // The info card shows the same tank that is listed in slot 0.
            Click(lab.slotObjects[0].transform, "InfoButton");
            Assert.Equal(name, lab.cardInfo.tankName.text);
            Click(lab.cardInfo.transform, "CloseButton");

            Click(lab.buyButtons[0].gameObject);
            // The purchase goes through the server, and the slot reads Sold once the server has
            // answered.
            Assert.True(GameSession.run_until(() => lab.slotCosts[0].text == "Sold", 5));
            Assert.Equal(100 - cost, UserData.blueprint.curResourceCount);
            Assert.Equal((100 - cost).ToString(), lab.blueprintCount.text);
            UserData.TankSaveData bought = Assert.Single(UserData.tankList);
            // The bought tank's ID maps through UnitDictionary to the name that slot 0 showed.
            Assert.Equal(name, UnitDictionary.unitDictionaryRef.get_unit_data(bought.tankID).myData.unitName);
            Assert.False(lab.buyButtons[0].interactable);
            Engine.RunFrames(10);
            // A few frames later the new-card screen reveals the same unit.
            var reveal = OverworldScene.mainCanvas.GetComponentInChildren<NewCardObtainedScreen>();
            Assert.Equal(name, reveal.unitName.text);
            LoadSaved(game);
            // Reloading the server's save keeps the bought tank as the only one in the collection.
            Assert.Equal(bought.tankID, Assert.Single(UserData.tankList).tankID);
            Assert.Empty(Engine.scriptExceptions);
        }
    }
}

/// <summary>
/// Lets the tests read a scouting journal's entries as plain strings.
/// </summary>
static class JournalText
{
    public static string[] journalEntries(this ScoutingJournal journal)
    {
        // Reads the text of each child of journalParent in child order, which the tests above
        // check as oldest first.
        return journal.journalParent.transform.Cast<Transform>().Select(t => t.GetComponent<TextMeshProUGUI>().text).ToArray();
    }
}
