/*
 * On load, builds one scout slot card for each scouting slot under a parent object and passes each
 * card this system, its slot index and the saved tank data. Before any card is built, it adjusts
 * the saved slot states.
 */
using UnityEngine;


[RequireComponent(typeof(UIScreenSwapper))]
public class ScoutingSystem : MonoBehaviour
{
    public ScoutingEventHandler scoutingEvents;

    public ScoutingJournal scoutingJournal;
    public ScoutingTankSelection tankSelect;

    public ScoutingGetRewards scoutingRewards;

    public GameObject scoutingDescription;

    public GameObject scoutPrefab;
    public GameObject scoutPrefabParent;

    /// <summary>
    /// Static, so it is shared across all instances; it is reset to 0 on every Start.
    /// </summary>
    public static int SCOUT_CURRENTSLOT;

    public CombatDrop table;

    private void Start()
    {
        SCOUT_CURRENTSLOT = 0;
        initialize_screen();
    }

    void initialize_screen()
    {
        // On every load, slot 0 is moved out of state 0 into state 1.
        if(UserData.scoutingList[0].state == 0)
        {
            UserData.scoutingList[0].state = 1;
        }

        for (int i = 0; i < GameData.MAX_SCOUTING_SLOT; i++)
        {
            // temp fix for closing while the screen is still open
            if (UserData.scoutingList[i].state == 2)
            {
                UserData.scoutingList[i].state = 1;
            }

            GameObject scoutSlot = Instantiate(scoutPrefab);
            scoutSlot.transform.SetParent(scoutPrefabParent.transform);
            // Scale is reset because reparenting keeps the world scale, which can leave the card
            // at a different local scale.
            scoutSlot.transform.localScale = new Vector3(1, 1, 1);
            scoutSlot.GetComponent<ScoutingUnitHandler>().initialize_unit_card(this, i, UserData.scoutingList[i].tankData);
        }
    }

}
