using UnityEngine;

// The charge-count slider of AbilityBuyWindow: a new position (0 to 1) updates the window's count and costs.
public class AbilityBuySlider : MonoBehaviour
{
    public AbilityBuyWindow buyWindow;
    public float value;

    public void set_value(float ratio)
    {
        value = Mathf.Clamp01(ratio);
        buyWindow.update_slider(value);
    }
}
