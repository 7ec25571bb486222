/*
 * Holds a scene-wide lookup from icon ID to sprite, built from the inspector list in Start and
 * reached through the static CurInstance set at the same time.
 */
using UnityEngine;
using System.Collections.Generic; 

public class IconDictionary : MonoBehaviour {

    private static IconDictionary curInstance;
    public static IconDictionary CurInstance {
        get { return curInstance; }
    }

    [System.Serializable]
    public struct IconItem {
        public string iconID;
        public Sprite iconSprite;
    }

    public List<IconItem> iconList;
    private Dictionary<string, IconItem> iconDictionary;

    /// <summary>
    /// Needs Start to have run first; an unknown ID logs an error and returns null.
    /// </summary>
    public Sprite GetIcon(string iconName) {
        if (iconDictionary.ContainsKey(iconName)) {
            return iconDictionary[iconName].iconSprite;
        }

        Debug.LogError("Sprite " + iconName + " does not exist!");

        return null;
    }

    void initialize_dictionary() {
        curInstance = this;

        iconDictionary = new Dictionary<string, IconItem>();
        for (int i = 0; i < iconList.Count; ++i) {
            // Indexer assignment means a duplicate ID keeps the later entry.
            iconDictionary[iconList[i].iconID] = iconList[i];
        }
    }

    void Start() {
        initialize_dictionary();
    }
	
	void Update() {
	    
	}
}
