using UnityEngine;
using System.Collections.Generic;

/* Class: BaseGeneral
 *
 * Description: the general of each side. A unit like the others (its stats come from the UnitData on its prefab) that does
 * not take a unit slot, with the general's abilities: the player's equipped ones, used through the ability buttons, or the
 * enemy's one, used by the AI through the unit ability.
 */
public class BaseGeneral : CharacterBaseBehavior
{
    [HideInInspector]
    public string generalName;

    //The player's equipped abilities by slot (null for an empty slot).
    private BaseAbility[] generalAbilities = new BaseAbility[0];
    private bool[] abilityReady = new bool[0];
    private bool[] abilityRunning = new bool[0];

    public void set_general_stats(GeneralData generalData, int level)
    {
        generalName = generalData.generalName;
        set_combat_data(GetComponent<UnitData>(), level);
        cost = 0;
    }

    public override void initialize_unit(CombatBaseScript blackBoardRef, IList<CharacterBaseBehavior> targetList,
        BasePlayerLogic playerLogicIn, BasePlayerLogic enemyPlayerIn)
    {
        base.initialize_unit(blackBoardRef, targetList, playerLogicIn, enemyPlayerIn);
        //The general takes no unit slot: undo the count the base made for it.
        playerLogicIn.modify_cost(1);
    }

    public void set_general_ability(GeneralData generalData)
    {
        int[] abilityRef = UserData.generals[UserData.mainDeckNum].equippedAbilityRef;
        generalAbilities = new BaseAbility[abilityRef.Length];
        abilityReady = new bool[abilityRef.Length];
        abilityRunning = new bool[abilityRef.Length];
        for (int i = 0; i < abilityRef.Length; i++)
        {
            if (abilityRef[i] >= 0 && abilityRef[i] < generalData.abilityList.Count)
            {
                generalAbilities[i] = install_general_ability(generalData.abilityList[abilityRef[i]]);
            }
        }
    }

    public void set_enemy_general_ability(GeneralData generalData)
    {
        if (generalData.abilityList != null && generalData.abilityList.Count > 0)
        {
            unitAbility = install_general_ability(generalData.abilityList[0]);
        }
    }

    private BaseAbility install_general_ability(BaseAbility abilityPrefab)
    {
        GameObject abilityClone = Instantiate(abilityPrefab.gameObject);
        abilityClone.transform.SetParent(transform);
        BaseAbility ability = abilityClone.GetComponent<BaseAbility>();
        //The general is not tapped: no indicator over it.
        ability.showIndicator = false;
        ability.install_ability(this);
        return ability;
    }

    public BaseAbility get_general_ability(int slot)
    {
        return slot < generalAbilities.Length ? generalAbilities[slot] : null;
    }

    public bool general_ability_ready(int slot)
    {
        return get_general_ability(slot) != null && abilityReady[slot] && !abilityRunning[slot] && combatData.hp > 0;
    }

    //Uses the ability of the slot, aimed at the position. Returns false when it is not ready.
    public bool use_general_ability(int slot, Vector3 aimPosition)
    {
        if (!general_ability_ready(slot))
        {
            return false;
        }
        BaseAbility ability = generalAbilities[slot];
        ability.end_preinit_phase(new BaseAbility.PreactivationData { position = aimPosition });
        ability.initialize_ability();
        abilityRunning[slot] = true;
        abilityReady[slot] = false;
        return true;
    }

    public override void update_unit()
    {
        base.update_unit();
        for (int i = 0; i < generalAbilities.Length; i++)
        {
            if (generalAbilities[i] == null)
            {
                continue;
            }
            if (abilityRunning[i])
            {
                if (generalAbilities[i].run_ability())
                {
                    generalAbilities[i].deactivate_ability();
                    abilityRunning[i] = false;
                }
            }
            else
            {
                abilityReady[i] = generalAbilities[i].update_ability();
            }
        }
    }

    //Every part of the general named muzzleName (where its ability shots leave from).
    public List<GameObject> find_muzzle(string muzzleName)
    {
        List<GameObject> muzzles = new List<GameObject>();
        Transform[] parts = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].name == muzzleName)
            {
                muzzles.Add(parts[i].gameObject);
            }
        }
        return muzzles;
    }
}
