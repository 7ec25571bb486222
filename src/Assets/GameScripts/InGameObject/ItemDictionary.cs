/*
 * Looks up Item components by ID, keeping each one found in a dictionary and loading it from the
 * "item" asset bundle on a miss. find_item_by_ID stores what it loads, so repeat lookups skip the
 * bundle. check_item_exists only tests whether a name is cached or loadable, without storing it.
 * Start publishes this instance through the static field, which stays null until then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemDictionary : MonoBehaviour
{

    public static ItemDictionary curItemDictionary;

    public List<ItemTier> tierList;

    public Sprite[] itemSpriteList;

    /// <summary>
    /// Filled lazily by find_item_by_ID, keyed by the same ID string used as the prefab name.
    /// </summary>
    private IDictionary<string, Item> itemDictionary = new Dictionary<string, Item>();

    [System.Serializable]
    public struct ItemTier
    {
        public List<Item> itemListOffensive;
        public List<Item> itemListDefensive;
        public List<Item> itemListMobility;
    }

    public Item find_item_by_ID(string itemID)
    {
        if (itemDictionary.ContainsKey(itemID))
        {
            return itemDictionary[itemID];
        }

        // A cache miss loads the prefab whose asset name equals itemID.
        GameObject itemObj = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj("item", "Assets/Prefabs/InGameObject/Item", itemID);

        if (itemObj != null)
        {
            Item returnVal = itemObj.GetComponent<Item>();
            itemDictionary[itemID] = returnVal;

            return returnVal;
        }

        return null;
    }

    /// <summary>
    /// Check if item exist in the dictionary
    /// </summary>
    /// <param name="itemName">Item name</param>
    public bool check_item_exists(string itemName)
    {
        // A null or empty name returns false without checking the dictionary or the bundle.
        if (itemName != null && itemName.Length > 0)
        {
            if(itemDictionary.ContainsKey(itemName))
            {
                return true;
            }
            else
            {
                // The loaded prefab is not cached here, so a later find_item_by_ID call for this
                // name loads it again.
                Object itemObj = (GameObject)AssetBundleLoadManager.bundleManager.load_resource_obj("item", "Assets/Prefabs/InGameObject/Item", itemName);
                if(itemObj != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // Use this for initialization
    void Start()
    {
        initialize_item_dictionary();
    }

    public void initialize_item_dictionary()
    {
        //Set Singleton
        curItemDictionary = this;
    }
}
