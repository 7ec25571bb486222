/*
 * Shows the player's tank list so one tank can be picked for a scout slot. initialize_screen
 * remembers the slot, turns this object on and starts show_tanklist. show_tanklist builds one
 * small card per owned tank only on the first open after a close, then slides the panel in.
 * deactivate_screen slides the panel out and destroys the cards. If the slot was left in state 2,
 * it first puts the slot back to state 1 with an empty tank.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoutingTankSelection : MonoBehaviour
{
    public GameObject grid;
    public GameObject smallCardPrefab;
    public ScoutingUnitHandler scoutingUnitHandlerRef;

    public TransformSlider unitSlider;

    /// <summary>
    /// Kept in step with the children of grid: both are filled by show_tanklist and both are
    /// emptied by deactivate_screen.
    /// </summary>
    List<GameObject> smallCards = new List<GameObject>();

    public bool initialized;

    public void initialize_screen(ScoutingUnitHandler scoutSlot)
    {
        scoutingUnitHandlerRef = scoutSlot;
        // The object must be active before StartCoroutine, because Unity does not start coroutines
        // on an inactive object.
        this.gameObject.SetActive(true);
        StartCoroutine(show_tanklist());
    }

    public void deactivate_screen()
    {
        initialized = false;

        // A slot still in state 2 is reset to state 1 and its card rebuilt with an empty
        // TankSaveData, and an open deploy window is toggled shut.
        if(scoutingUnitHandlerRef.get_state() == 2)
        {
            scoutingUnitHandlerRef.update_state(1);
            scoutingUnitHandlerRef.initialize_unit_card(scoutingUnitHandlerRef.scoutingSystemRef, scoutingUnitHandlerRef.scoutSlot, new UserData.TankSaveData());

            if (scoutingUnitHandlerRef.deployWindow.activeSelf)
            {
                scoutingUnitHandlerRef.deployWindow.GetComponent<TargetScaleModifier>().toggle_popup();
            }
        }

        unitSlider.slide_out();

        foreach (Transform child in grid.transform)
        {
            // Destroy takes effect at the end of the frame, so the children remain in grid until
            // then.
            Destroy(child.gameObject);
        }

        smallCards.Clear();
        this.gameObject.SetActive(false);
        initialized = false;
    }

    IEnumerator show_tanklist()
    {
        if (!initialized)
        {
            int tankCount = UserData.tankList.Count;
            // One card is built per frame, so a long tank list does not stall a single frame.
            for (int i = 0; i < tankCount; i++)
            {
                GameObject tempSmallCard = Instantiate<GameObject>(smallCardPrefab);
                UnitData tempData = UnitDictionary.unitDictionaryRef.get_unit_data(UserData.tankList[i].tankID);
                tempSmallCard.GetComponent<SmallCardDisplay>().initialize_unit_card(tempData, UserData.tankList[i].level, -1, i);
                tempSmallCard.transform.SetParent(grid.transform);
                tempSmallCard.transform.localScale = new Vector3(1, 1, 1);
                tempSmallCard.transform.localPosition = Vector3.zero;
                tempSmallCard.GetComponent<SmallCardButtonBehavior>().initialize_button_behavior(2);
                // Each card gets a back-reference to this selector so its action can call into it.
                tempSmallCard.AddComponent<ScoutingCardAction>().scoutTankSelectionRef = this;

                smallCards.Add(tempSmallCard);

                yield return null;
            }

            initialized = true;
        }

        unitSlider.slide_in();
    }
}
