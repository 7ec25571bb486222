/*
 * Each frame, shows or hides the assigned blocker object to match one static flag shared across
 * instances.
 */
using UnityEngine;

public class SaveNetworkBlocker : MonoBehaviour {
    public static bool blockerActive = false;

    public GameObject networkBlocker;

    private void Update() {
        networkBlocker.SetActive(blockerActive);
    }
}
