/*
 * Loads one GameObject from each configured asset bundle as soon as
 * AssetBundleLoadManager.bundleManager exists, and keeps the loaded objects in a list. Update
 * checks every frame until that manager appears. It then loads every bundleInfo entry in a single
 * pass and sets assetLoaded so that no further loading happens.
 */
using System.Collections.Generic;
using UnityEngine;

//New test script for Asset loader
public class AssetLoaderMemoryTester : MonoBehaviour
{
    /// <summary>
    /// Serializable so the bundle and object name pairs can be set in the Inspector.
    /// </summary>
    [System.Serializable]
    public struct AssetBundleInfo
    {
        public string assetBundleName;
        public string assetBundleObject;
    }

    public AssetBundleInfo[] bundleInfo;

    private List<GameObject> objectLoadedList;

    private bool assetLoaded;

	// Use this for initialization
	void Start ()
    {
        objectLoadedList = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!assetLoaded && AssetBundleLoadManager.bundleManager != null)
        {
            for (int i = 0; i < bundleInfo.Length; ++i)
            {
                objectLoadedList.Add(AssetBundleLoadManager.bundleManager.load_resource_obj(bundleInfo[i].assetBundleName, string.Empty, bundleInfo[i].assetBundleObject) as GameObject);
            }

            assetLoaded = true;

            Debug.Log("AssetBundles loaded!");
        }
	}
}
