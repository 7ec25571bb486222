/*
 * Chooses a graphics quality tier and loading limits from system RAM at startup, then loads the
 * scene named in levelToLoad. Scene limit uses integer division: 4096 MB gives 1 + 3072/512 = 7,
 * while 512 MB gives 0 and is raised to 1. Unit limit for 4096 MB is 10 + 8*4 = 42.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QualityDetector : MonoBehaviour {
    public string levelToLoad;
    public GameObject sceneObj;
    [HideInInspector] //Prevents the following from being seen on inspector
    public bool continueLevelLoad;

    void Start() {
        UserData.detailedData = true;
        UIScreenSwapper.maxSceneLoad = 1 + (SystemInfo.systemMemorySize - 1024) / 512;
        UnitDictionary.maxUnitLoadLimit = 10 + ((SystemInfo.systemMemorySize / 512) * 4);
        if (UIScreenSwapper.maxSceneLoad <= 0) {
            UIScreenSwapper.maxSceneLoad = 1;
        }
        // Tiers: at least 2048 MB is high, at least 1024 MB is medium, anything less is low.
        if (SystemInfo.systemMemorySize >= 2048) {
            CustomLogData.add_new_log("Graphic quality set to high");
            QualitySettings.SetQualityLevel(2); //High
        } else if (SystemInfo.systemMemorySize >= 1024) {
            CustomLogData.add_new_log("Graphic quality set to medium");
            QualitySettings.SetQualityLevel(1); //Med
        } else {
            CustomLogData.add_new_log("Graphic quality set to low");
            QualitySettings.SetQualityLevel(0); //Low
        }
        SceneManager.LoadScene(levelToLoad);
    }
}
