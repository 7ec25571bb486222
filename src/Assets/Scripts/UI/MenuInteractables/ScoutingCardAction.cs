/*
 * Button handler that hands the attached small card's counter and tank data to the scouting unit
 * handler and sets the current scouting slot's state to 2.
 */
using UnityEngine;

public class ScoutingCardAction : MonoBehaviour {

    public ScoutingTankSelection scoutTankSelectionRef;

    public void run_button_action()
    {
        scoutTankSelectionRef.scoutingUnitHandlerRef.cardCtr = GetComponent<SmallCardDisplay>().cardCtr;
        UserData.scoutingList[ScoutingSystem.SCOUT_CURRENTSLOT].state = 2;
        // The handler's own scouting system and slot are passed back in, so only the tank data
        // comes from this card.
        scoutTankSelectionRef.scoutingUnitHandlerRef.initialize_unit_card(
            scoutTankSelectionRef.scoutingUnitHandlerRef.scoutingSystemRef, scoutTankSelectionRef.scoutingUnitHandlerRef.scoutSlot, GetComponent<SmallCardDisplay>().get_tank_data());

        Debug.Log("Small Card action ran and initialization ran");
    }
}
