/*
 * Spawns two copies of one unit for a standalone test and lets them fight. Start loads one or two
 * prefabs from the "unit_object_data" asset bundle by the unit's object names and places them four
 * units apart on the z axis. It prepares each with the same combat data and locks each onto the
 * other. Update then drives both units every frame.
 */
using UnityEngine;

public class UnitTesterScript : MonoBehaviour {
    public bool testAbility;
    public UnitData charUnitData;

    public CharacterBaseBehavior char1Model;
    public CharacterBaseBehavior char2Model;

    public float testDuration;

    private int testCtr;

    private void Start() {
        GameObject char1Obj = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj("unit_object_data",
                                                                                                    "Assets/Prefabs/InGameObject/UnitPrefabObj",
                                                                                                    charUnitData.myData.unitObjectNameList[0]);
        //Since only the player tank has a second model currently, this check is requireed
        GameObject char2Obj;
        // With only one object name, both copies come from the same prefab.
        if (charUnitData.myData.unitObjectNameList.Count >= 2) {
            char2Obj = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj("unit_object_data",
                                                                                                "Assets/Prefabs/InGameObject/UnitPrefabObj",
                                                                                                charUnitData.myData.unitObjectNameList[1]);
        } else {
            char2Obj = char1Obj;
        }

        char1Model = Instantiate(char1Obj, new Vector3(0f, 0f, -2f), Quaternion.identity).GetComponent<CharacterBaseBehavior>();
        char1Model.initialize_unit_testing();
        char1Model.set_combat_data(charUnitData, 5);

        char2Model = Instantiate(char2Obj, new Vector3(0f, 0f, 2f), Quaternion.identity).GetComponent<CharacterBaseBehavior>();
        char2Model.initialize_unit_testing();
        char2Model.set_combat_data(charUnitData, 5);

        // Targets are set only after both units exist, since each needs the other's reference.
        char1Model.targetLockedOn = char2Model;
        char2Model.targetLockedOn = char1Model;
    }

    private void Update() {
        testDuration -= Time.deltaTime;

        // Units are stepped here, char1 before char2, and not by their own Update.
        char1Model.update_unit();
        char2Model.update_unit();
    }
}
