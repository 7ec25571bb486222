/*
 * Sets the static shake flag on start and whenever activate_shake runs.
 */
using UnityEngine;

public class ScreenShakeTrigger : MonoBehaviour {
    public void activate_shake() {
        ScreenShakeListener.SHAKEON = true;
    }

    void Start () {
        ScreenShakeListener.SHAKEON = true;
    }


}
