using UnityEngine;

//The pause menu's exit: the player retreats, so the battle ends as a loss and its result screen leads back.
public class ExitCombatFunction : MonoBehaviour
{
    [HideInInspector]
    public CombatBaseScript combatScript;

    public void exit_combat()
    {
        Time.timeScale = 1;
        UserData.gamePaused = false;
        if (combatScript.p1General != null)
        {
            combatScript.p1General.combatData.hp = 0;
        }
    }
}
