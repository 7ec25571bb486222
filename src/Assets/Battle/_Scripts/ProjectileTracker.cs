/*
 * Pools projectile instances, one pool per prefab. Each frame, Update reads the requests in
 * GameData.frameProjectileData. For each request it either reuses the first usable instance from
 * that prefab's pool or instantiates a new one under this object, and in both cases initializes it
 * with the owner and target. A pool is created the first time its prefab is requested.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileTracker : MonoBehaviour {

    //dictionaries retain unit type data æ
    //lists retain projectile lane data ø

    public struct ProjectileGenerationData {
        public int projectileType;
        public GameObject projectilePrefab;
        public Vector3 projectilePos;
        public Quaternion rotation;
        public CharacterBaseBehavior owner;
        public CharacterBaseBehavior target;
    }

    /// <summary>
    /// A struct, so reading it from the dictionary gives a copy. The two lists inside are
    /// references, but after each change the copy is written back so the stored value stays
    /// current.
    /// </summary>
    public struct GlobalProjectileTracker {
        public GameObject projectilePrefab;
        public List<GameObject> usableProjectileList;
        public List<GameObject> projectileInUse;
    }

    List<GlobalProjectileTracker> projectileTrackList;
    /// <summary>
    /// Maps a prefab to its pool. projectileTrackList holds a separate copy of each pool value that
    /// shares the same lists.
    /// </summary>
    Dictionary<GameObject, GlobalProjectileTracker> projectileDictionary;

    void generate_new_projectile(ref GlobalProjectileTracker projectileList, ProjectileGenerationData projectileData) {
        GameObject tempObj = Instantiate(projectileList.projectilePrefab, projectileData.projectilePos, projectileData.rotation);
        tempObj.GetComponent<BaseWarhead>().initialize_projectile(projectileData.owner, projectileData.target, 1f);
        projectileList.projectileInUse.Add(tempObj);
        tempObj.transform.parent = this.gameObject.transform;
    }

    /// <summary>
    /// Takes the first usable instance, turns it on and re-initializes it for the new owner and
    /// target. It is then moved from the usable list to the in-use list.
    /// </summary>
    void reuse_existing_projectile(ref GlobalProjectileTracker projectileList, ProjectileGenerationData projectileData) {
        GameObject unusedObj = projectileList.usableProjectileList[0];
        unusedObj.SetActive(true);
        unusedObj.GetComponent<BaseWarhead>().initialize_projectile(projectileData.owner, projectileData.target, 1f);
        projectileList.usableProjectileList.RemoveAt(0);
        projectileList.projectileInUse.Add(unusedObj);
    }

    /// <summary>
    /// Walks the requests from last to first. For each one it reads its prefab's pool, lets the
    /// reuse or generate step change the copy, and writes the copy back.
    /// </summary>
    void update_projectile_list(ref List<ProjectileGenerationData> projGenData) {
        for (int i = projGenData.Count - 1; i >= 0; i--) {
            if (projectileDictionary.ContainsKey(projGenData[i].projectilePrefab)) {
                if (projectileDictionary[projGenData[i].projectilePrefab].usableProjectileList.Count > 0) {
                    GlobalProjectileTracker temp = projectileDictionary[projGenData[i].projectilePrefab]; //retrieve
                    reuse_existing_projectile(ref temp, projGenData[i]);                                    //edit
                    projectileDictionary[projGenData[i].projectilePrefab] = temp;                           //reinsert
                } else {
                    GlobalProjectileTracker temp = projectileDictionary[projGenData[i].projectilePrefab]; //retrieve
                    generate_new_projectile(ref temp, projGenData[i]);                                      //edit
                    projectileDictionary[projGenData[i].projectilePrefab] = temp;                           //reinsert
                }
            } else {
                GlobalProjectileTracker gpt = new GlobalProjectileTracker();
                gpt.projectilePrefab = projGenData[i].projectilePrefab;
                gpt.projectileInUse = new List<GameObject>();
                gpt.usableProjectileList = new List<GameObject>();
                projectileTrackList.Add(gpt);
                projectileDictionary[projGenData[i].projectilePrefab] = projectileTrackList[projectileTrackList.Count - 1];

                GlobalProjectileTracker temp = projectileDictionary[projGenData[i].projectilePrefab]; //retrieve
                generate_new_projectile(ref temp, projGenData[i]);      //generate new anyway since it doesn't exist
                projectileDictionary[projGenData[i].projectilePrefab] = temp;
            }
        }
    }

    /// <summary>
    /// Start creates the pool collections, and Unity runs it before the first Update reads them.
    /// </summary>
    void Start() {
        projectileTrackList = new List<GlobalProjectileTracker>();
        projectileDictionary = new Dictionary<GameObject, GlobalProjectileTracker>();
    }

    void Update() {
        update_projectile_list(ref GameData.frameProjectileData);
    }
}
