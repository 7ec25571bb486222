// The generals the game loads from bundles (GeneralDictionary.get_general_data): each general's bundle is named after
// its ID and holds its GeneralData prefab (the ID: name, portraits, the general's battle prefab and its abilities).
// A general's battle prefab is a BaseGeneral with its UnitData (stats) on it; its abilities are aimed ground strikes
// (AimActivationAbility + PointGroundAttack) whose shell bursts into an area effect. The AI uses the first one.
using System.Collections.Generic;
using UnityEngine;

public static class Generals
{
    public static readonly string[] ids = { "General_USA", "General_USSR", "General_UK" };
    static readonly string[] names = { "Gen. Walker", "Gen. Volkov", "Gen. Ashford" };
    static readonly float[] stats = { 1500, 40, 35, 0.6f, 20, 85, 0, 0, 10, 10, 50, 4 };

    static AimActivationAbility aimed(string name, string id, float cd, GameObject hitEffect)
    {
        var go = new GameObject(name);
        var a = go.AddComponent<AimActivationAbility>();
        a.abilityName = name; a.abilityID = id; a.abilityDescription = name;
        a.abilityCD = cd; a.initialCD = cd / 3; a.abilityUseLimit = -1;
        a.abilityIcon = a.buffIconDisplay = Sprite.CreateBlank(id);
        var strike = go.AddComponent<PointGroundAttack>();
        strike.projectile = Units.warhead<AOEWarhead>(id + "_Shell", hitEffect, false, 25);
        strike.blastRadius = stats[11];
        return a;
    }
    static List<BaseAbility> abilities(int general)
    {
        if (general == 0)
        {
            var heal = Units.blast<AbilityHeal>("RepairField", 5);
            heal.timeInterval = 1;
            return new List<BaseAbility> { aimed("Artillery Strike", "ARTY_STRIKE", 20, Units.blast<AOEBlast>("StrikeBlast", 0.3f).gameObject), aimed("Field Repair", "FIELD_REPAIR", 25, heal.gameObject) };
        }
        if (general == 1)
        {
            var flames = Units.blast<MolotovProjectile>("Flames", 5);
            var cry = Units.blast<AbilityRage>("BattleCry", 5);
            flames.timeInterval = cry.timeInterval = 1;
            return new List<BaseAbility> { aimed("Molotov Barrage", "MOLOTOV", 20, flames.gameObject), aimed("Battle Cry", "BATTLE_CRY", 25, cry.gameObject) };
        }
        var stun = Units.blast<AOEStun>("ShockBlast", 0.3f);
        stun.stunEffect = Units.stunEffect;
        stun.stunDuration = 3;
        var defend = Units.blast<AbilityDefender>("DefensiveLine", 5);
        defend.timeInterval = 1;
        defend.percentArmorBuff = 0.5f;
        return new List<BaseAbility> { aimed("Shock Shells", "SHOCK_SHELLS", 20, stun.gameObject), aimed("Defensive Line", "DEFENSIVE_LINE", 25, defend.gameObject) };
    }

    public static void register()
    {
        Engine.BuildAsset(() =>
        {
            for (int i = 0; i < ids.Length; i++)
            {
                var model = Units.tank<BaseGeneral>(ids[i] + "_Model", Units.shell);
                Units.unit_data(model.gameObject, ids[i], names[i], UnitData.TankTypes.HEAVY_TANK, 3, 0, stats);
                var data = new GameObject(ids[i]).AddComponent<GeneralData>();
                data.generalName = names[i];
                data.GeneralSprite = Sprite.CreateBlank(ids[i] + "_portrait");
                data.GeneralFullBodySprite = Sprite.CreateBlank(ids[i] + "_full");
                data.generalObject = model.gameObject;
                data.abilityList = abilities(i);
                var shared = abilities((i + 1) % 3);    // and three of the others': five to choose from (AbilityEquipWindow),
                shared.Add(abilities((i + 2) % 3)[0]);  // with two charges a battle (more are bought: AbilityBuyWindow)
                shared.ForEach(a => a.abilityUseLimit = 2);
                data.abilityList.AddRange(shared);
                AssetBundle.Register(ids[i], data.gameObject);
            }
            return 0;
        });
    }
}
