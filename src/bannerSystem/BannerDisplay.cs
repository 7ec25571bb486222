/*
 * Shows a banner sprite from an asset bundle file in persistent storage, or destroys its own
 * object when the file is absent; destory_banner deletes that file, so later Start calls find
 * nothing and remove the banner.
 */
using UnityEngine;
using UnityEngine.UI;

using System.IO;

public class BannerDisplay : MonoBehaviour {
    public GameObject bannerObj;

    // The banner imgery display
    public Image bannerDisplay;

	// Use this for initialization
	void Start ()
    {
        string filePath = Application.persistentDataPath + "/files/" + "banner_container";
        if (File.Exists(filePath))
        {
            AssetBundle bannerBundle = AssetBundle.LoadFromFile(filePath);
            GameObject bannerContainer = (GameObject)bannerBundle.LoadAsset("BannerObj");

            Debug.Log("Banner object activated!");
            bannerObj.SetActive(true);
            bannerDisplay.sprite = bannerContainer.GetComponent<BannerContainer>().bannerImgList[0];

            // Unload(false) frees the bundle but keeps loaded assets, so the sprite just assigned
            // stays usable.
            bannerBundle.Unload(false);
        }
        else
        {
            Destroy(gameObject);
        }
	}

    public void destory_banner()
    {
        string filePath = Application.persistentDataPath + "/files/" + "banner_container";
        File.Delete(filePath);
        Destroy(gameObject);
    }
}
