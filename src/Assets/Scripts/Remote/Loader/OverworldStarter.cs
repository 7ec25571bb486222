/*
 * Polls each frame until the game-start signal is set, then activates the overworld and disables
 * itself.
 */
using UnityEngine;

public class OverworldStarter : MonoBehaviour {
    public GameObject overworldObj;
    private void Update() {
        if (UserData.gameStartSignal == true) {
            overworldObj.SetActive(true);
            this.enabled = false;
        }
    }
}
