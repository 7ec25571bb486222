/*
 * Turns a numeric roll and seed into one scouting event for a given tank type. generate_event
 * stores the roll and seed in fields, then hands off to the tank type's table method. That method
 * compares the roll against rising thresholds and calls one create_ method. The create_ method
 * reads the same fields to pick a random amount and a line of text. Each resulting ScoutingEvent
 * carries a numeric type code (0 oil through 9 return), an amount and the text to show.
 */
using UnityEngine;

public class ScoutingEventHandler : MonoBehaviour
{
    /// <summary>
    /// Text pools for each event kind; the create_ methods pick an entry with seed modulo length,
    /// so each pool must hold at least one string.
    /// </summary>
    public string[] oilEvents;
    public string[] metalEvents;
    public string[] currencyEvents;
    public string[] coreEvents;
    public string[] itemEvents;
    public string[] battleEvents;
    public string[] deathEvents;
    public string[] hurtEvents;
    public string[] fluffEvents;
    public string[] returnEvents;

    /// <summary>
    /// Set by generate_event and read by every create_ method; the public create_death_event and
    /// create_return_event use whatever values the last generate_event call left here, or 0 if it
    /// was never called.
    /// </summary>
    int roll;
    int seed;

    [HideInInspector]
    public int MAXROLL = 1000;

    private ScoutingEvent create_oil_event()
    {
        // Seeding Random with roll makes the amount deterministic: the same roll always gives the
        // same amount.
        System.Random randObj = new System.Random(roll);
        ScoutingEvent tempEvent = new ScoutingEvent();

        tempEvent.eventType = 0;
        // Next's upper bound is exclusive, so this adds -2..2, giving 3..7 oil.
        tempEvent.amount = 5 + randObj.Next(-2, 3);
        // A negative seed gives a negative index here and throws; the same holds for every pool
        // lookup below.
        tempEvent.text = oilEvents[seed % oilEvents.Length];

        return tempEvent;
    }

    private ScoutingEvent create_metal_event()
    {
        System.Random randObj = new System.Random(roll);
        ScoutingEvent tempEvent = new ScoutingEvent();

        tempEvent.eventType = 1;
        // Adds -5..5, so metal ranges 5..15.
        tempEvent.amount = 10 + randObj.Next(-5, 6);
        tempEvent.text = metalEvents[seed % metalEvents.Length];

        return tempEvent;
    }

    private ScoutingEvent create_currency_event()
    {
        System.Random randObj = new System.Random(roll);
        ScoutingEvent tempEvent = new ScoutingEvent();

        tempEvent.eventType = 2;
        // Gives 15..25 currency.
        tempEvent.amount = 20 + randObj.Next(-5, 6);
        tempEvent.text = currencyEvents[seed % currencyEvents.Length];

        return tempEvent;
    }

    private ScoutingEvent create_core_event()
    {
        System.Random randObj = new System.Random(roll);
        ScoutingEvent tempEvent = new ScoutingEvent();

        tempEvent.eventType = 3;
        tempEvent.amount = 1;
        tempEvent.text = coreEvents[seed % coreEvents.Length];

        return tempEvent;
    }

    private ScoutingEvent create_item_event()
    {
        System.Random randObj = new System.Random(roll);
        ScoutingEvent tempEvent = new ScoutingEvent();

        tempEvent.eventType = 4;
        tempEvent.amount = 1;
        tempEvent.text = itemEvents[seed % itemEvents.Length];

        return tempEvent;
    }

    private ScoutingEvent create_battle_event()
    {
        System.Random randObj = new System.Random(roll);
        ScoutingEvent tempEvent = new ScoutingEvent();

        tempEvent.eventType = 5;
        // The widest spread of any event: 25 plus -20..20, so 5..45, which the journal shows as
        // durability lost.
        tempEvent.amount = 25 + randObj.Next(-20, 21);
        tempEvent.text = battleEvents[seed % battleEvents.Length];

        return tempEvent;
    }

    public ScoutingEvent create_death_event()
    {
        System.Random randObj = new System.Random(roll);
        ScoutingEvent tempEvent = new ScoutingEvent();

        // Code 6 is never chosen by the tank tables; only direct calls to this public method
        // produce it.
        tempEvent.eventType = 6;
        tempEvent.amount = 0;
        tempEvent.text = deathEvents[seed % deathEvents.Length];

        return tempEvent;
    }

    public ScoutingEvent create_return_event()
    {
        System.Random randObj = new System.Random(roll);
        ScoutingEvent tempEvent = new ScoutingEvent();

        tempEvent.eventType = 9;
        tempEvent.amount = 0;
        tempEvent.text = returnEvents[seed % returnEvents.Length];

        return tempEvent;
    }

    private ScoutingEvent create_hurt_event()
    {
        System.Random randObj = new System.Random(roll);
        ScoutingEvent tempEvent = new ScoutingEvent();

        tempEvent.eventType = 7;
        // Gives 2..8, which the journal treats as a percentage of total durability rather than a
        // flat loss.
        tempEvent.amount = 5 + randObj.Next(-3, 4);
        tempEvent.text = hurtEvents[seed % hurtEvents.Length];

        return tempEvent;
    }

    private ScoutingEvent create_fluff_event()
    {
        System.Random randObj = new System.Random(roll);
        ScoutingEvent tempEvent = new ScoutingEvent();

        tempEvent.eventType = 8;
        tempEvent.amount = 0;
        tempEvent.text = fluffEvents[seed % fluffEvents.Length];

        return tempEvent;
    }

    /// <summary>
    /// tankType is compared against the UnitData.TankTypes values cast to int; any other value logs
    /// an error and still returns a fluff event, so callers always get a result.
    /// </summary>
    public ScoutingEvent generate_event(int tankType, int rollIn, int seedIn)
    {
        roll = rollIn;
        seed = seedIn;

        switch (tankType)
        {
            case (int)UnitData.TankTypes.LIGHT_TANK:
                return light_event();
            case (int)UnitData.TankTypes.MEDIUM_TANK:
                return medium_event();
            case (int)UnitData.TankTypes.HEAVY_TANK:
                return heavy_event();
            case (int)UnitData.TankTypes.TANK_DESTROYER:
                return td_event();
            case (int)UnitData.TankTypes.ARTILLERY:
                return artillery_event();
            default:
                Debug.Log("ERROR: Shouldn't get here!");
                return create_fluff_event();
        }
    }




    /// <summary>
    /// Thresholds are checked in order, so each band runs from the previous limit up to one below
    /// its own. For example, a roll of 150 passes 120 but is under 160, giving metal. Bands: oil
    /// 0–119, metal 120–159, currency 160–189, core 190 only, item 191–192, battle 193–244, hurt
    /// 245–274, and fluff for everything from 275 up, including rolls at or above MAXROLL.
    /// </summary>
    private ScoutingEvent light_event()
    {
        if (roll < 120)
        {
            return create_oil_event();
        }
        else if (roll < 160)
        {
            return create_metal_event();
        }
        else if (roll < 190)
        {
            return create_currency_event();
        }
        else if (roll < 191)
        {
            return create_core_event();
        }
        else if (roll < 193)
        {
            return create_item_event();
        }
        else if (roll < 245)
        {
            return create_battle_event();
        }
        else if (roll < 275)
        {
            return create_hurt_event();
        }
        else
        {
            return create_fluff_event();
        }
    }

    /// <summary>
    /// Same band order as light_event but shifted lower: oil 0–79, metal 80–119, currency 120–159,
    /// core 160, item 161–162, battle 163–214, hurt 215–244, fluff 245 and above.
    /// </summary>
    private ScoutingEvent medium_event()
    {
        if (roll < 80)
        {
            return create_oil_event();
        }
        else if (roll < 120)
        {
            return create_metal_event();
        }
        else if (roll < 160)
        {
            return create_currency_event();
        }
        else if (roll < 161)
        {
            return create_core_event();
        }
        else if (roll < 163)
        {
            return create_item_event();
        }
        else if (roll < 215)
        {
            return create_battle_event();
        }
        else if (roll < 245)
        {
            return create_hurt_event();
        }
        else
        {
            return create_fluff_event();
        }
    }

    /// <summary>
    /// Oil 0–59, metal 60–89, currency 90–119, core 120, item 121–122, battle 123–174, hurt
    /// 175–184, fluff from 185.
    /// </summary>
    private ScoutingEvent heavy_event()
    {
        if (roll < 60)
        {
            return create_oil_event();
        }
        else if (roll < 90)
        {
            return create_metal_event();
        }
        else if (roll < 120)
        {
            return create_currency_event();
        }
        else if (roll < 121)
        {
            return create_core_event();
        }
        else if (roll < 123)
        {
            return create_item_event();
        }
        else if (roll < 175)
        {
            return create_battle_event();
        }
        else if (roll < 185)
        {
            return create_hurt_event();
        }
        else
        {
            return create_fluff_event();
        }
    }

    /// <summary>
    /// Matches heavy_event except for a four-wide item band (121–124), so battle, hurt and fluff
    /// each start two higher.
    /// </summary>
    private ScoutingEvent td_event()
    {
        if (roll < 60)
        {
            return create_oil_event();
        }
        else if (roll < 90)
        {
            return create_metal_event();
        }
        else if (roll < 120)
        {
            return create_currency_event();
        }
        else if (roll < 121)
        {
            return create_core_event();
        }
        else if (roll < 125)
        {
            return create_item_event();
        }
        else if (roll < 177)
        {
            return create_battle_event();
        }
        else if (roll < 187)
        {
            return create_hurt_event();
        }
        else
        {
            return create_fluff_event();
        }
    }

    /// <summary>
    /// Uses the same thresholds as td_event, so artillery and tank destroyers draw from identical
    /// odds.
    /// </summary>
    private ScoutingEvent artillery_event()
    {
        if (roll < 60)
        {
            return create_oil_event();
        }
        else if (roll < 90)
        {
            return create_metal_event();
        }
        else if (roll < 120)
        {
            return create_currency_event();
        }
        else if (roll < 121)
        {
            return create_core_event();
        }
        else if (roll < 125)
        {
            return create_item_event();
        }
        else if (roll < 177)
        {
            return create_battle_event();
        }
        else if (roll < 187)
        {
            return create_hurt_event();
        }
        else
        {
            return create_fluff_event();
        }
    }
    /// <summary>
    /// Plain value type produced by the create_ methods and read by the journal. eventType selects
    /// how amount is displayed, and text is the narrative line.
    /// </summary>
    public struct ScoutingEvent
    {
        public int eventType;
        public int amount;
        public string text;
    }
}
