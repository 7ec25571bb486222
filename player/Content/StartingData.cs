// A new player's starting data, given to TempUserDataGenerator (the overworld's core object): the starting deck
// (a DeckData prefab: general, level, units) and the starting resources with their caps.
using System.Collections.Generic;
using UnityEngine;

public static class StartingData
{
    /// <summary>
    /// This overwrites the generator's four resource trackers and its deck, and
    /// OverworldScene.build_core calls it as soon as the generator is added to the core object.
    /// </summary>
    public static void set_new_player_data(TempUserDataGenerator generator)
    {
        generator.oil = new UserData.ResourceTracker { curResourceCount = 500, maxResourceCount = GameData.MAX_BASE_OIL };
        generator.steel = new UserData.ResourceTracker { curResourceCount = 500, maxResourceCount = GameData.MAX_BASE_METAL };
        generator.currency = new UserData.ResourceTracker { curResourceCount = 1000, maxResourceCount = GameData.MAX_BASE_CURRENCY };
        // Gems get no cap here, so maxResourceCount keeps ResourceTracker's default.
        generator.gem = new UserData.ResourceTracker { curResourceCount = 50 };
        generator.playerDeckData = Engine.BuildAsset(() =>
        {
            var deck = new GameObject("StartDeck").AddComponent<DeckData>();
            // In Units' list the three starting units cost 2, 3 and 4, which makes 9 in all and
            // stays within this limit of 15.
            deck.maxTankCost = 15;
            // The unit IDs must match rows of Units' list, because register names each unit's
            // bundle after its ID.
            deck.modifiedDeckData = new DeckData.DeckInfo
            {
                genName = "General_USA",
                genLevel = 1,
                unitIDList = new List<DeckData.UnitEntry>
                {
                    new DeckData.UnitEntry { unitID = "M5_Stuart", unitCount = 1 },
                    new DeckData.UnitEntry { unitID = "M4_Sherman", unitCount = 1 },
                    new DeckData.UnitEntry { unitID = "M7_Priest", unitCount = 1 }
                }
            };
            return deck;
        });
    }
}
