using UnityEngine;

/// <summary>
/// Attach this script to spawn points of the robots for both the AI and the player.
/// Naturally you can extend this class but for quick and dirty purpose this can be used.
/// Extension on this class can be on the AnimationPositionBehavior to change the way how characters enter the scene
/// or change the character spawning mechanic puzzle for any RPG game rogue.
/// </summary>
/// <remarks>
/// Notice how the original z position of the character spawn points is never modified? 
/// This establishes a base for soldiers to be spawned.
/// 
/// Notice how modifying the x position allows choice of which lane soldiers are spawned? That's insanely terrifying.
/// </remarks>
public class PlayerSpawnPt : MonoBehaviour {

    //Translate to CharacterBaseBehavior called combatScript, from prior convention.
    private CombatBaseScript combatScript;
    Vector3 initialPos;

    /// <summary>
    /// Initialize component.
    /// </summary>
    public void initialize_spawn_pt() {
        combatScript = transform.parent.gameObject.GetComponent<CombatBaseScript>();
        initialPos = transform.position;
    }    

    /// <summary>
    /// Gets the actual pos of the spawn point to place minion spawns to.
    /// Use this method to obtain the correct position to spawn a unit at without having the subsequent dot product crash.
    /// </summary>
    /// <returns>The actual spawn pt.</returns>    
    public Vector3 get_actual_spawn_pt(Vector3 spawnPos) {
        Vector3 position = spawnPos;
        position.z = transform.position.z;
        return position;
    }

    /// <summary>
    /// If you're wondering why the z position shifts when you click and drag the icon to the animation
    /// do note that the contents. This is accordingly crafted for the sake of having a general spawnpoint.
    /// So that no matter where the spawned animation touched on the player lane, the animation is spawned at the correct position.
    /// </summary>
    /// <param name="spawnPos">The spawn points from the sets of the sets of the spawn points in the relative to the lanes of the player field.</param>
    public void spawn_unit(GameObject spawnObj, Vector3 spawnPos) {
        if (!spawnObj.activeInHierarchy) {
            spawnObj.SetActive(true);
        }
        spawnObj.transform.rotation = transform.rotation;
        spawnPos.z = transform.position.z; 
        spawnPos.y = 0;
        spawnObj.transform.position = spawnPos;
        combatScript.spawn_unit(spawnObj.GetComponent<CharacterBaseBehavior>(), this, true);
    }

    public void spawn_unit(GameObject spawnObj, Vector3 spawnPos, float speed) {
        if (!spawnObj.activeInHierarchy) {
            spawnObj.SetActive(true);
        }
        spawnObj.transform.rotation = transform.rotation;
        spawnPos.z = transform.position.z;
        spawnPos.y = 0;
        spawnObj.transform.position = spawnPos;
        combatScript.spawn_unit(spawnObj.GetComponent<CharacterBaseBehavior>(), this, true);
    }

    private void Update() {
        if(initialPos != transform.position) {
            transform.position = initialPos;
        }
    }
}
