using UnityEngine;

public class AutomaticBattleRunner : MonoBehaviour
{
    public static bool runAutomaticBattle = false;

    public SceneObjectSwapperAccScript manager;

    private float timer = 5.0f;

    // Use this for initialization
    void Start ()
    {
		
	}

    //Set button for the user to activate or deactivate auto battle
    public void EnableAutoBattle()
    {
        runAutomaticBattle = !runAutomaticBattle;
    }

    void fight_battle_again()
    {
        CombatBaseScript.instance.clean_up_combat();

        runAutomaticBattle = true;
        PlayerLogic.autoDeplayUnit = true;

        //Make sure all unit has been deployed
        for (int i = 0; i < UserData.generals[UserData.mainDeckNum].equippedSaveData.Count; ++i)
        {
            UserData.TankSaveData newData = UserData.generals[UserData.mainDeckNum].equippedSaveData[i];
            newData.tankDestroyed = false;
            UserData.generals[UserData.mainDeckNum].equippedSaveData[i] = newData;
        }

        manager.switch_to_combat_scene();
    }

    // Update is called once per frame
    void Update ()
    {
        if (timer > 0.0f)
        {
            timer -= Time.deltaTime;
        }
        else if(runAutomaticBattle)
        {
            fight_battle_again();
            this.enabled = false;
        }
	}
}
