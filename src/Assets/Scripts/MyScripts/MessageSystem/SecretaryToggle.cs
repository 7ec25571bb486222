using UnityEngine;
using UnityEngine.UI;

public class SecretaryToggle : MonoBehaviour {

    public UIObjMoveToTarget slideOutEffect;
    public UIObjMoveToTarget slideInEffect;

    bool curSwitch = false;
    public Image buttonImageToggle; //Button image changes based on location - showing current state for easy reference
    public Sprite slideOutImage;
    public Sprite slideInImage;

    public void enable_toggle() //On Click Event for UI Button
    {
        slideOutEffect.stop_coroutine();
        slideInEffect.stop_coroutine();
        if (curSwitch)
        {
            slideOutEffect.start_movement_effect();
            curSwitch = false;

            //Set button image
            buttonImageToggle.sprite = slideInImage;
        }
        else
        {
            slideInEffect.start_movement_effect();
            curSwitch = true;

            //Set button image
            buttonImageToggle.sprite = slideOutImage;
        }
    }

}
