using UnityEngine;
using UnityEngine.UI;

// A progress bar: shows a ratio (0 to 1) as the fill of barImage when it is set, else as the x scale of barTransform.
public class CustomBarModifier : MonoBehaviour {
    public Image barImage;
    public Transform barTransform;

    [HideInInspector]
    public float curRatio;

    public void update_bar(float ratio) {
        curRatio = Mathf.Clamp01(ratio);
        if (barImage != null) {
            barImage.fillAmount = curRatio;
        }
        else {
            Transform bar = barTransform != null ? barTransform : transform;
            bar.localScale = new Vector3(curRatio, bar.localScale.y, bar.localScale.z);
        }
    }
}
