using UnityEngine;
using UnityEngine.UI;

// An option button that shows whether it is the selected one: onSprite when on, offSprite when off.
public class UICustom_Toggle : MonoBehaviour {
    public Image toggleImage;
    public Sprite onSprite;
    public Sprite offSprite;
    public bool isOn;

    public void set_toggle_switch(bool value) {
        isOn = value;
        toggleImage.sprite = value ? onSprite : offSprite;
    }
}
