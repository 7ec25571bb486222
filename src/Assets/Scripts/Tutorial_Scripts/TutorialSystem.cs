/*
 * Runs the combat tutorial as a state machine polled from Update. While listening, it takes one
 * COMBAT_TUTORIAL message per frame from GlobalSystemMessage and starts the matching sequence,
 * which shows indicators and tells PlayerLogic to start a guided process. Each sequence then polls
 * for its own completion, a unit in Player1List or a specific COMBAT_TUTORIAL message. Its end
 * method hides the indicators, calls finish_tutorial, sets unitUpdateEnabled back to true and
 * returns to listening. Payloads are read starting with a length-prefixed string, the form
 * GlobalSystemMessage.add_message(string, string) writes.
 */
using System.IO;
using UnityEngine;

public class TutorialSystem : MonoBehaviour
{
    private enum TutorialSystemState
    {
        LISTENING,
        UNIT_DROP,
        LIEUTENANT_ABILITY,
        UNIT_ABILITY,        
    }

    public CombatBaseScript combatScriptAcc;
    /// <summary>
    /// Defaults to LISTENING, the enum's first member, so the system starts by polling for
    /// messages.
    /// </summary>
    private TutorialSystemState curTutorialState;

    public GameObject dropTutorialIndicators;
    public GameObject lieutenantAbilityIndicator;
    public GameObject abilityDropFinger;
    public GameObject unitAbilityindicator;
    public GameObject abilityPressIndicator;
    public Camera combatUICam;
    public Camera uiCam;

    private void start_drop_tutorial_sequence()
    {
        curTutorialState = TutorialSystemState.UNIT_DROP;

        // Enable indicators
        dropTutorialIndicators.SetActive(true);

        // Start processes.
        combatScriptAcc.p1Logic.GetComponent<PlayerLogic>().start_unit_drop_process();
    }

    private void run_drop_tutorial_sequence()
    {
        // Checked every frame; the first unit to appear in Player1List completes this step.
        if (combatScriptAcc.Player1List.Count > 0)
        {
            end_drop_tutorial_sequence();
        }
    }

    private void end_drop_tutorial_sequence()
    {
        curTutorialState = TutorialSystemState.LISTENING;
        dropTutorialIndicators.SetActive(false);
        combatScriptAcc.p1Logic.GetComponent<PlayerLogic>().finish_tutorial();
        combatScriptAcc.unitUpdateEnabled = true;
    }

    private void start_lieutenant_ability_tutorial_sequence()
    {
        curTutorialState = TutorialSystemState.LIEUTENANT_ABILITY;

        // Enable indicators
        lieutenantAbilityIndicator.SetActive(true);
        abilityDropFinger.SetActive(true);

        // Start processes.
        combatScriptAcc.p1Logic.GetComponent<PlayerLogic>().start_lieutenant_ability_process();
        // The combat script is enabled, but unit updates are held off until the ability is used.
        combatScriptAcc.enabled = true;
        combatScriptAcc.unitUpdateEnabled = false;
    }

    private void run_lieutenant_ability_tutorial_sequence()
    {
        byte[] messageBytes;
        // get_message removes what it returns, so any other COMBAT_TUTORIAL message that arrives
        // in this state is consumed and dropped.
        messageBytes = GlobalSystemMessage.get_message("COMBAT_TUTORIAL");
        if (messageBytes != null)
        {
            // get tutorial message
            using (MemoryStream ms = new MemoryStream(messageBytes))
            {
                using (BinaryReader read = new BinaryReader(ms))
                {
                    string tutMessage;
                    tutMessage = read.ReadString();
                    if (tutMessage == "LIEUTENANT_ABILITY_USED")
                    {
                        end_lieutenant_ability_tutorial_sequence();
                    }
                }
            }
        }
    }

    private void end_lieutenant_ability_tutorial_sequence()
    {
        curTutorialState = TutorialSystemState.LISTENING;
        lieutenantAbilityIndicator.SetActive(false);
        abilityDropFinger.SetActive(false);
        combatScriptAcc.p1Logic.GetComponent<PlayerLogic>().finish_tutorial();
        combatScriptAcc.unitUpdateEnabled = true;
    }

    private void start_unit_ability_tutorial(Vector3 position)
    {
        curTutorialState = TutorialSystemState.UNIT_ABILITY;

        // Unit updates pause while the ability indicator is shown and resume in
        // end_unit_ability_tutorial.
        combatScriptAcc.unitUpdateEnabled = false;
        
        unitAbilityindicator.SetActive(true);
        unitAbilityindicator.transform.position = position;
        combatScriptAcc.p1Logic.GetComponent<PlayerLogic>().start_unit_ability_process();
    }

    private void run_unit_ability_tutorial()
    {
        byte[] messageBytes;
        messageBytes = GlobalSystemMessage.get_message("COMBAT_TUTORIAL");
        if (messageBytes != null)
        {
            // get tutorial message
            using (MemoryStream ms = new MemoryStream(messageBytes))
            {
                using (BinaryReader read = new BinaryReader(ms))
                {
                    string tutMessage;
                    tutMessage = read.ReadString();
                    if (tutMessage == "UNIT_ABILITY_USED")
                    {
                        end_unit_ability_tutorial();
                    }
                }
            }
        }
    }

    private void end_unit_ability_tutorial()
    {
        curTutorialState = TutorialSystemState.LISTENING;
        combatScriptAcc.unitUpdateEnabled = true;
        unitAbilityindicator.SetActive(false);
        combatScriptAcc.p1Logic.GetComponent<PlayerLogic>().finish_tutorial();
    }

    // Use this for initialization
    void Start()
    {
        
    }

    private void run_message_listener_state()
    {
        byte[] messageBytes;
        messageBytes = GlobalSystemMessage.get_message("COMBAT_TUTORIAL");
        if (messageBytes != null)
        {
            // get tutorial message
            using (MemoryStream ms = new MemoryStream(messageBytes))
            {
                using (BinaryReader read = new BinaryReader(ms))
                {
                    string tutMessage;
                    tutMessage = read.ReadString();
                    // Messages that match none of the names below are logged and discarded.
                    Debug.Log(tutMessage);
                    if (tutMessage == "DRAG_DROP_TUTORIAL")
                    {
                        start_drop_tutorial_sequence();
                    }
                    else if (tutMessage == "LIEUTENANT_ABILITY_TUTORIAL")
                    {
                        start_lieutenant_ability_tutorial_sequence();
                    }
                    else if (tutMessage == "UNIT_ABILITY_TUTORIAL")
                    {
                        // This message carries three doubles after the tag, the x, y and z of a
                        // world position, read in that order.
                        Vector3 spawnUnitPosition = new Vector3((float)read.ReadDouble(), (float)read.ReadDouble(), (float)read.ReadDouble());
                        // The position goes through combatUICam to viewport coordinates, then out
                        // through uiCam, so the indicator lands over the same screen spot in the
                        // UI camera's world.
                        Vector3 viewportPosition = combatUICam.WorldToViewportPoint(spawnUnitPosition);
                        viewportPosition = uiCam.ViewportToWorldPoint(viewportPosition);
                        start_unit_ability_tutorial(viewportPosition);
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

        // One handler runs per frame, so at most one COMBAT_TUTORIAL message is taken per frame.
        switch (curTutorialState)
        {
            case TutorialSystemState.LISTENING:
                run_message_listener_state();
                break;
            case TutorialSystemState.UNIT_DROP:
                run_drop_tutorial_sequence();
                break;
            case TutorialSystemState.LIEUTENANT_ABILITY:
                run_lieutenant_ability_tutorial_sequence();
                break;
            case TutorialSystemState.UNIT_ABILITY:
                run_unit_ability_tutorial();
                break;
        }
    }
}
