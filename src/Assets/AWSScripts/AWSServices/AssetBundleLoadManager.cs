/*
 * Loads Unity asset bundles from disk and serves assets from them. Open bundles are cached in a
 * dictionary keyed by the lowercased bundle name, so later calls reuse a bundle until it is
 * unloaded. In the editor, bundles come from the project's "PC AssetBundles" folder; otherwise
 * they come from the "files" folder under the persistent data path. Combat objects use a separate
 * single-slot cache that is swapped whenever a different bundle is requested. The coroutines
 * cooperate through the dictionary: load_resource_obj_async waits until load_asset_bundle_async,
 * or another loader, has cached the bundle, then publishes its result in a static field.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using mixpanel;

// This class manages the loading of asset bundles
public class AssetBundleLoadManager : MonoBehaviour {
    // Dictionary object containing all downloaded asset bundles
    private Dictionary<string, AssetBundle> assetBundleDictionary = new Dictionary<string, AssetBundle>();
    
    private SimpleJSON.JSONNode serverFileStatus;

    /// <summary>
    /// Set in Start so other scripts can reach the active manager; it stays null until Start has
    /// run.
    /// </summary>
    public static AssetBundleLoadManager bundleManager;
    private static string curSpriteBundleName = string.Empty;
    private static AssetBundle curSpriteLoadedBundle = null;

    private static bool deckDataLoaded = false;

    /// <summary>
    /// Single-slot cache for load_combat_object: the open bundle plus, in combatObjName, the bundle
    /// name it was loaded under. It is kept apart from the dictionary, so unload_resource_obj never
    /// touches it.
    /// </summary>
    public static AssetBundle combatBundleObj;
    public static string combatObjName = string.Empty;

    // Function for log all loaded file info, for debug purpse
    private void log_current_listed_files()
    {
        Debug.Log("Currently loaded bundle count: " + assetBundleDictionary.Count + "\n" + assetBundleDictionary.ToString());
    }

    // Interface funciton for loading asset bundles
    public void load_asset_bundle(string bundleName)
    {
        // Load next asset bundle loaded
        if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            // Only this editor branch skips bundles that are already cached; the device branch
            // below does not check the cache. The key is lowercased, while the editor file path
            // keeps the caller's casing.
            if(!assetBundleDictionary.ContainsKey(bundleName.ToLower()))
            {
                if (File.Exists(Application.dataPath + "/PC AssetBundles/" + bundleName))
                {
                    AssetBundle loadedBundle = AssetBundle.LoadFromFile(Application.dataPath + "/PC AssetBundles/" + bundleName);

                    // load asset bundle, 
                    if (loadedBundle != null)
                        assetBundleDictionary[bundleName.ToLower()] = loadedBundle;
                }
                else
                {
                    Debug.LogError("Bundle Name: " + bundleName + " not found!");
                }
            }
        }
        else
        {
            // On devices the file name is lowercased to match the dictionary key. A null result
            // leaves the cache unchanged.
            AssetBundle loadedBundle = AssetBundle.LoadFromFile(Application.persistentDataPath + "/files/" + bundleName.ToLower());
            if (loadedBundle != null)
                assetBundleDictionary[bundleName.ToLower()] = loadedBundle;
        }
    }

    // Interface funciton for loading assets
    public UnityEngine.Object load_resource_obj(string bundleName, string pcPath, string objName)
    {
        // Load next asset bundle loaded
        AssetBundle assetBundle = new AssetBundle();

        // Reuses a cached bundle; otherwise it loads the bundle from the persistent files folder
        // and caches it, so a second call opens no file. Example: a call with "Tanks" caches the
        // bundle under "tanks", and a later call with "TANKS" finds it.
        if(assetBundleDictionary.ContainsKey(bundleName.ToLower()))
        {
            assetBundle = assetBundleDictionary[bundleName.ToLower()];
        }
        else
        {
            Debug.Log("Loading Bundle: " + bundleName);
            assetBundle = AssetBundle.LoadFromFile(Application.persistentDataPath + "/files/" + bundleName.ToLower());
            if (assetBundle != null)
                assetBundleDictionary[bundleName.ToLower()] = assetBundle;
        }

        if (assetBundle != null)
        {
            // Only GameObject assets are looked up. The method returns null when the bundle could
            // not be opened, and LoadAsset also gives null when no GameObject has that name.
            return assetBundle.LoadAsset(objName, typeof(GameObject));
        }

        return null;
    }

    // Interface function for unloading assets
    public void unload_resource_obj(string bundleName)
    {
        // Load next asset bundle loaded
        if (assetBundleDictionary.ContainsKey(bundleName.ToLower()))
        {
            Debug.Log("Unloading " + bundleName + " assets!");
            // Unload(false) frees the bundle but leaves assets already taken from it alive.
            // Removing the key lets the next load open the file again.
            assetBundleDictionary[bundleName.ToLower()].Unload(false);

            assetBundleDictionary.Remove(bundleName.ToLower());
        }
    }

    public void force_unload_resource_obj(string bundleName)
    {
        // Load next asset bundle loaded
        if (assetBundleDictionary.ContainsKey(bundleName.ToLower()))
        {
            Debug.Log("Unloading " + bundleName + " assets!");
            // Unload(true) also destroys every asset already loaded from the bundle, so objects
            // handed out earlier become invalid.
            assetBundleDictionary[bundleName.ToLower()].Unload(true);

            assetBundleDictionary.Remove(bundleName.ToLower());
        }
    }

    // Interface function for loading sprites
    public Sprite load_resource_sprite(string bundleName, string pcPath, string objName)
    {
        AssetBundle assetBundle;

        // Check for loaded bundles, load from file only if its necessary
        if (!assetBundleDictionary.ContainsKey(bundleName.ToLower()))
        {
            assetBundle = AssetBundle.LoadFromFile(Application.persistentDataPath + "/files/" + bundleName);
            if (assetBundle != null)
                assetBundleDictionary[bundleName.ToLower()] = assetBundle;
        }

        // Reads the cache after the optional load. If the file could not be opened, no entry
        // exists for this key and the dictionary lookup throws.
        assetBundle = assetBundleDictionary[bundleName.ToLower()];

        return assetBundle.LoadAsset<Sprite>(objName);
    }

    public void unload_combat_object()
    {
        if(combatBundleObj != null)
        {
            combatBundleObj.Unload(false);
            combatBundleObj = null;
            combatObjName = string.Empty;
        }
    }    

    public UnityEngine.Object load_combat_object(string bundleName, string editorPath, string objName)
    {
        // With no open bundle or a different bundle name, the previous bundle is unloaded with
        // false before the new one is opened. Asking again for the same name reuses the open
        // bundle.
        if (combatBundleObj == null || combatObjName != bundleName)
        {
            unload_combat_object();
            combatBundleObj = AssetBundle.LoadFromFile(Application.persistentDataPath + "/files/" + bundleName);
            combatObjName = bundleName;
        }

        return combatBundleObj.LoadAsset(objName, typeof(GameObject));
    }

    public UnityEngine.Object[] load_resource_obj_batch(string bundleName, string editorPath, string[] nameBatch)
    {
        // Load next asset bundle loaded
        AssetBundle assetBundle = AssetBundle.LoadFromFile(Application.dataPath + "/PC AssetBundles/" + bundleName);
        // Results keep the order of nameBatch: retObjList[i] is the GameObject named nameBatch[i],
        // or null when the bundle has none by that name.
        UnityEngine.Object[] retObjList = new UnityEngine.Object[nameBatch.Length];

        for(int i = 0; i < nameBatch.Length; i++)
        {
            retObjList[i] = assetBundle.LoadAsset(nameBatch[i], typeof(GameObject));
        }
        
        // The bundle is opened fresh from the project folder for each batch and unloaded with
        // false. The returned objects stay usable while the bundle itself is released.
        assetBundle.Unload(false);

        return retObjList;
    }

    public delegate void ObjReturnAction(UnityEngine.Object inputObj);
    /// <summary>
    /// Holds the result of the latest load_resource_obj_async and is reset to null when a call
    /// starts. Callers read it only after yielding until that coroutine ends, and overlapping calls
    /// share it.
    /// </summary>
    public static UnityEngine.Object asyncLoadResult;

    public IEnumerator load_resource_obj_async(string bundleName, string objName)
    {
        asyncLoadResult = null;
        if(!assetBundleDictionary.ContainsKey(bundleName.ToLower()))
        {
            // Waits one frame at a time until another call has put the bundle in the dictionary.
            // This coroutine never loads the bundle itself.
            while(!assetBundleDictionary.ContainsKey(bundleName.ToLower()))
            {
                yield return null;
            }
        }

        AssetBundleRequest fetchReq = assetBundleDictionary[bundleName.ToLower()].LoadAssetAsync(objName, typeof(UnityEngine.Object));

        while(!fetchReq.isDone)
        {
            yield return null;
        }

        // Loaded as UnityEngine.Object, unlike the synchronous loaders, which ask for GameObject.
        asyncLoadResult = fetchReq.asset;
    }

    public delegate void SpriteRetunAction(Sprite inputSprite);

    // Interface function for loading sprites
    public IEnumerator load_resource_sprite_async(string bundleName, string spriteName, SpriteRetunAction callBack)
    {
        // The bundle is opened only for this sprite and is not cached. After the callback gets the
        // sprite, the bundle is unloaded with false, so the sprite stays valid.
        AssetBundleCreateRequest assetBundleReq = AssetBundle.LoadFromFileAsync(Application.persistentDataPath + "/files/" + bundleName);
        while(!assetBundleReq.isDone)
        {
            yield return null;
        }

        AssetBundleRequest resReq = assetBundleReq.assetBundle.LoadAssetAsync<Sprite>(spriteName);
        while(!resReq.isDone)
        {
            yield return null;
        }

        // The callback receives null if the bundle holds no Sprite with that name.
        callBack(resReq.asset as Sprite);

        assetBundleReq.assetBundle.Unload(false);
    }

    /// <summary>
    /// True for the duration of each load_asset_bundle_async run; false once it ends.
    /// </summary>
    private static bool loadingBundle = false;

    // Interface function for loading asset bundles
    public IEnumerator load_asset_bundle_async(string bundleName)
    {
        loadingBundle = true;

        // Check for loaded bundles, load from file only if its necessary
        if (!check_bundle_loaded(bundleName.ToLower()))
        {
            string assetBundlePath = string.Empty;
            // Only the Windows editor reads the project folder here; every other platform,
            // including the macOS editor, takes the persistent path.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                assetBundlePath = Application.dataPath + "/PC AssetBundles/" + bundleName.ToLower();
            }
            else
            {
                assetBundlePath = Application.persistentDataPath + "/files/" + bundleName.ToLower();
            }

            AssetBundleCreateRequest req = AssetBundle.LoadFromFileAsync(assetBundlePath);
            while(!req.isDone)
            {
                yield return null;
            }

            // A loaded bundle is cached under its lowercased name, which releases any
            // load_resource_obj_async waiting for it.
            if (req.assetBundle != null)
            {
                assetBundleDictionary[bundleName.ToLower()] = req.assetBundle;
            }
            else
            {
                Value exceptionVal = new Value();
                // On failure, the reason sent to analytics depends on the persistent file:
                // missing, zero bytes, or present but still unloadable.
                if (File.Exists(Application.persistentDataPath + "/files/" + bundleName.ToLower()))
                {
                    // Check for possible corrupted file
                    if (File.ReadAllBytes(Application.persistentDataPath + "/files/" + bundleName.ToLower()).Length == 0)
                        exceptionVal["Reason"] = "File size is 0 bytes!";
                    else
                        exceptionVal["Reason"] = "Unknown reason";
                }
                else
                {
                    exceptionVal["Reason"] = "Requested file does not exist!";
                }

                AnalyticsScript.CurrentInstance.GASendExceptionData(("AssetBundle " + bundleName + " failed to load!") , exceptionVal);
            }
        }

        loadingBundle = false;
    }

    public bool check_bundle_loaded(string bundleName)
    {
        return assetBundleDictionary.ContainsKey(bundleName.ToLower());
    }

    // Use this for initialization
    void Start()
    {
        // Starts with an empty cache and registers this instance as the shared manager.
        assetBundleDictionary = new Dictionary<string, AssetBundle>();
        bundleManager = this;
    }
}
